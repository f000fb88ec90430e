/*
 * Picks the first page from stored preferences, sending an unconfigured install to setup and
 * otherwise loading parameters before opening the start page.
 */
using EvbeBex.Servicios;
using EvbeBex.Vistas;

namespace EvbeBex
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Missing keys return the given defaults, so a fresh install always opens the
            // configuration page.
            if (string.IsNullOrEmpty(Preferences.Get("UrlApiRest", "")) ||  !Preferences.Get("BaseDatosCreada", false) || Preferences.Get("IdEmpresa", 0) == 0) MainPage = new Configuracion();
            else
            {
                Psi.CargarParametros();
                MainPage = new NavigationPage(new Inicio());
            }
        }
    }
}
