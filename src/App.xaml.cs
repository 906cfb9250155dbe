/*
 * Starts the app on a WebViewPage and registers the IFinishApp type with DependencyService when
 * the app starts; sleep and resume do nothing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LojaPremios {
	public partial class App : Application
	{
		public static NavigationPage NavigationManager{get;set;}

        public App ()
		{
			InitializeComponent();
            MainPage = new WebViewPage();
		}
        protected override void OnStart()
        {
            DependencyService.Register<IFinishApp>();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
	}
}
