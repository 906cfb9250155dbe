/*
 * Hosts two web views in tabs, checks connectivity through the IFinishApp service on construction,
 * and lets the back button walk each view's history before leaving the page. WebViewCustom hides
 * itself during the first navigation any instance starts.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LojaPremios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebTabbed : TabbedPage
    {
        public WebTabbed()
        {
            InitializeComponent();
            var closeApp = DependencyService.Get<IFinishApp>();
            var conected = closeApp.GetConnectionStatus();
            // When offline, iOS only shows an alert that is not awaited, and construction
            // continues; other platforms call CloseApp.
            if (!conected)
            {
                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    DisplayAlert("Sem Conexão com a internet", "Verifique sua conexão", "OK");

                }
                else
                {
                    closeApp.CloseApp();
                }
            }

        }
        protected override bool OnBackButtonPressed()
        {
            // The lojapremios history is unwound completely before site's history is used.
            if (lojapremios.CanGoBack)
            {
                lojapremios.GoBack();
                return true;
            }
            else if (site.CanGoBack)
            {
                site.GoBack();
                return true;
            }
            else
            {
                // Both CanGoBack checks are already false here, so the result comes from the base
                // handler.
                return (lojapremios.CanGoBack || site.CanGoBack || base.OnBackButtonPressed());

            }
        }
    }
    public class WebViewCustom : WebView
    {
        /// <summary>
        /// Because the flag is static, every instance shares it, and only the first Navigating
        /// event in the process hides a view until that view's Navigated fires.
        /// </summary>
        public static bool First { get; set; } = true;
        public WebViewCustom()
        {
            this.Navigated += (sender, e) =>
            {
                this.IsVisible = true;
            };
            this.Navigating += (sender, e) =>
            {
                if (First)
                {
                    this.IsVisible = false;
                    First = false;
                }
            };
        }

    }

}
