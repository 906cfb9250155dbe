// Stand-in for the phone platform (Android's activity or iOS's app delegate with Xamarin.Forms'
// renderers): sets Forms up, supplies the platform's IFinishApp, starts App and renders its pages
// as plain console lines. No page is fetched; a web view only records the URLs it is sent to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using LojaPremios.Host;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(FinishApp))]

namespace LojaPremios.Host
{
    public class FinishApp : IFinishApp
    {
        public bool GetConnectionStatus()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public void Finish()
        {
            Console.WriteLine("App closed");
            Environment.Exit(0);
        }

        public void CloseApp()
        {
            Finish();
        }
    }

    public class Platform : IPlatformServices, ISystemResourcesProvider
    {
        public Platform(string runtimePlatform)
        {
            RuntimePlatform = runtimePlatform;
        }

        public string RuntimePlatform { get; }
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        /// <summary>
        /// Runs the action at once on the calling thread, where the real platforms queue it onto
        /// the UI thread, so callbacks raised on worker threads run on those threads here.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Gives an empty dictionary, whereas the real platforms supply the device's built-in
        /// styles through this provider.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        public void QuitApplication() => DependencyService.Get<IFinishApp>().Finish();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        /// <summary>
        /// Throws, whereas Device.StartTimer on the real platforms calls back on the UI thread at
        /// each interval until the callback returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();

        static Platform()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Platform), Page.AlertSignalName,
                (page, alert) => Console.WriteLine($"Alert: {alert.Title} / {alert.Message} / {alert.Cancel}"));
        }

        public static App Start(string runtimePlatform)
        {
            var platform = new Platform(runtimePlatform);
            Device.PlatformServices = platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            var app = new App();
            app.SendStart();
            Show(app.MainPage);
            return app;
        }

        public static void Show(Page page)
        {
            foreach (var element in new Element[] { page }.Concat(((IElementController)page).Descendants()))
            {
                ((VisualElement)element).IsPlatformEnabled = true;
                if (!(element is Image || element is WebView))
                {
                    continue;
                }
                var view = (View)element;
                void PrintVisibility() => Console.WriteLine($"{view.StyleId}: {(view.IsVisible ? "shown" : "hidden")}");
                PrintVisibility();
                view.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                    {
                        PrintVisibility();
                    }
                };
                if (view is WebView web)
                {
                    var history = new List<string>();
                    void Load(string url, WebNavigationEvent how)
                    {
                        var navigating = new WebNavigatingEventArgs(how, web.Source, url);
                        ((IWebViewController)web).SendNavigating(navigating);
                        if (navigating.Cancel)
                        {
                            return;
                        }
                        if (how == WebNavigationEvent.Back)
                        {
                            history.RemoveAt(history.Count - 1);
                        }
                        else
                        {
                            history.Add(url);
                        }
                        Console.WriteLine($"{web.StyleId}: {url}");
                        ((IWebViewController)web).CanGoBack = history.Count > 1;
                        ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(how, web.Source, url, WebNavigationResult.Success));
                    }
                    web.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == WebView.SourceProperty.PropertyName)
                        {
                            Load(((UrlWebViewSource)web.Source).Url, WebNavigationEvent.NewPage);
                        }
                    };
                    ((IWebViewController)web).GoBackRequested += (sender, e) => Load(history[history.Count - 2], WebNavigationEvent.Back);
                    Load(((UrlWebViewSource)web.Source).Url, WebNavigationEvent.NewPage);
                }
            }
        }

        public static void Main(string[] args)
        {
            var app = Start(args.Length > 0 ? args[0] : "Android");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line == "back")
                {
                    if (!app.MainPage.SendBackButtonPressed())
                    {
                        app.Quit();
                    }
                }
                else if (line.Length > 0)
                {
                    ((IElementController)app.MainPage).Descendants().OfType<WebView>().First().Source = line;
                }
            }
            app.SendSleep();
        }
    }
}
