using System;
using System.Collections.Generic;
using System.Threading;
using LojaPremios.Host;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace LojaPremios.Tests
{
    public class JobTests
    {
        class TestFinishApp : IFinishApp
        {
            /// <summary>
            /// Static because DependencyService creates the instance itself, so the test can only
            /// reach these values through the type; Start resets both before each app starts.
            /// </summary>
            public static bool Connected;
            public static int Closed;
            public void Finish() => Closed++;
            public void CloseApp() => Closed++;
            public bool GetConnectionStatus() => Connected;
        }

        readonly List<string> alerts = new List<string>();

        App Start(string runtimePlatform, bool connected)
        {
            TestFinishApp.Connected = connected;
            TestFinishApp.Closed = 0;
            WebViewCustom.First = true;
            DependencyService.Register<IFinishApp, TestFinishApp>();
            // Keeps only the titles, in the order the alerts are raised.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert.Title));
            return Platform.Start(runtimePlatform);
        }

        static List<string> Loads(WebView view)
        {
            var urls = new List<string>();
            // Records only navigations that finish after this call, so a load made during Start is
            // missed unless the view is shown again afterwards.
            view.Navigated += (sender, e) => urls.Add(e.Url);
            return urls;
        }

        static bool Within(Func<bool> done)
        {
            // Polls up to 100 times with 50 ms between checks, about five seconds in all, then
            // checks once more so a change during the last sleep still counts.
            for (var i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(50);
            }
            return done();
        }

        [Fact]
        public void StartShowsTheStoreOnceLoaded()
        {
            var page = Assert.IsType<WebViewPage>(Start("Android", true).MainPage);
            var view = page.FindByName<WebViewCustom>("Lojapremios");
            Assert.Equal("http://www.rewards.example/store-loyalty", ((UrlWebViewSource)view.Source).Url);
            Assert.True(Within(() => !page.FindByName<Image>("Splash").IsVisible));
            Assert.True(view.IsVisible);
        }

        [Fact]
        public void NoConnectionOnAndroidClosesTheApp()
        {
            var app = Start("Android", false);
            // Starting without a network gives one close request, and setting the tabbed page
            // gives one more.
            Assert.Equal(1, TestFinishApp.Closed);
            app.MainPage = new WebTabbed();
            Assert.Equal(2, TestFinishApp.Closed);
        }

        [Fact]
        public void NoConnectionOnIosAlertsAndKeepsTheSplash()
        {
            var app = Start("iOS", false);
            Thread.Sleep(700);
            Assert.True(app.MainPage.FindByName<Image>("Splash").IsVisible);
            var tabs = new WebTabbed();
            var loads = Loads(tabs.FindByName<WebViewCustom>("site"));
            Platform.Show(tabs);
            // Two identical alerts in total for the start and the tabbed page, while the site
            // still loads its default address once.
            Assert.Equal(new[] { "Sem Conexão com a internet", "Sem Conexão com a internet" }, alerts);
            Assert.Equal(new[] { "https://www.supermercado.example" }, loads);
            Assert.Equal(0, TestFinishApp.Closed);
        }

        [Fact]
        public void BackStepsThroughTheHistoryThenGoesToTheDefault()
        {
            var page = Start("Android", true).MainPage;
            var view = page.FindByName<WebViewCustom>("Lojapremios");
            var loads = Loads(view);
            view.Source = "https://www.rewards.example/next";
            // True means the page handled back itself by stepping back in history; the second
            // press has nothing left to go back to, so Main would quit the app.
            Assert.True(page.SendBackButtonPressed());
            Assert.Equal(new[] { "https://www.rewards.example/next", "http://www.rewards.example/store-loyalty" }, loads);
            Assert.False(page.SendBackButtonPressed());
        }

        [Fact]
        public void TabbedBackStepsSmartCoinsFirstThenTheSite()
        {
            var app = Start("Android", true);
            WebViewCustom.First = true;
            var tabs = new WebTabbed();
            var site = tabs.FindByName<WebViewCustom>("site");
            var coins = tabs.FindByName<WebViewCustom>("lojapremios");
            var hidden = new List<bool>();
            site.Navigating += (sender, e) => hidden.Add(!site.IsVisible);
            coins.Navigating += (sender, e) => hidden.Add(!coins.IsVisible);
            var siteLoads = Loads(site);
            var coinsLoads = Loads(coins);
            app.MainPage = tabs;
            Platform.Show(tabs);
            // The site tab navigates first while hidden, then the coins tab while visible.
            Assert.Equal(new[] { true, false }, hidden);
            Assert.True(site.IsVisible);
            site.Source = "https://www.supermercado.example/a";
            coins.Source = "https://www.supermercado.example/smartcoins/b";
            // The first press is spent on the coins tab, which lands on its smartcoins address and
            // leaves the site on /a; only the next press moves the site.
            Assert.True(tabs.SendBackButtonPressed());
            Assert.Equal("https://www.supermercado.example/smartcoins", coinsLoads[^1]);
            Assert.Equal("https://www.supermercado.example/a", siteLoads[^1]);
            Assert.True(tabs.SendBackButtonPressed());
            Assert.Equal("https://www.supermercado.example", siteLoads[^1]);
            Assert.False(tabs.SendBackButtonPressed());
        }
    }
}
