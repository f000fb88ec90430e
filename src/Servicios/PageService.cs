namespace EvbeBex.Servicios
{
    public class PageService
    {
        private static PageService _instance;

        /// <summary>
        /// Created on first access; every caller then shares this instance.
        /// </summary>
        public static PageService Instance => _instance ?? (_instance = new PageService());

        // Propiedad para mantener una referencia a la página actual
        public Microsoft.Maui.Controls.ContentPage PaginaActual { get; set; }
    }
}
