/*
 * Setup page code-behind: binds a fresh ConfiguracionModelo and registers itself as PageService's
 * current page.
 */
using EvbeBex.Servicios;
using EvbeBex.VistasModelos;

namespace EvbeBex.Vistas;

public partial class Configuracion : ContentPage
{
    public Configuracion()
    {
        InitializeComponent();

        BindingContext = new ConfiguracionModelo();
        PageService.Instance.PaginaActual = this;
    }
}
