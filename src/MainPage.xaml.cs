/*
 * Page that registers itself as PageService's current page when it is constructed.
 */
namespace EvbeBex;

public partial class MainPage : ContentPage
{
    public MainPage()
    {
        InitializeComponent();

        Servicios.PageService.Instance.PaginaActual = this;
    }
}
