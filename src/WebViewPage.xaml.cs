/*
 * Shows a splash until the Lojapremios web view completes a navigation, after checking
 * connectivity, and sends the back button into the view's history. IFinishApp is the platform
 * service that both pages resolve through DependencyService.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LojaPremios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            InitializeComponent();
            var closeApp = DependencyService.Get<IFinishApp>();
            var conected = closeApp.GetConnectionStatus();
            if (!conected)
            {
                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    DisplayAlert("Sem Conexão com a internet", "Verifique sua conexão", "OK");
                    // Returning here skips hiding Lojapremios and attaching the splash handler, so
                    // on iOS when offline the view keeps its XAML visibility.
                    return;
                }
                else
                {
                    closeApp.CloseApp();
                }
            }
            Lojapremios.IsVisible = false;
            // This runs on every completed navigation; the 500 ms delay keeps the splash visible
            // briefly before it is swapped for the view.
            Lojapremios.Navigated += async (sender, e) =>
            {
                await Task.Delay(500);
                Splash.IsVisible = false;
                Lojapremios.IsVisible = true;
            };
        }


        protected override bool OnBackButtonPressed()
        {

            if (Lojapremios.CanGoBack)
            {
                Lojapremios.GoBack();
                return true;
            }
            else
            {
                return Lojapremios.CanGoBack || base.OnBackButtonPressed();

            }
        }
    }

    public partial interface IFinishApp
    {
        void CloseApp();
        bool GetConnectionStatus();
    }
}
