/*
 * Plain data classes with settable properties and no logic of their own. BaseDato.CrearBD creates
 * SQLite tables from the first five classes. The remaining classes carry rows read from the
 * server, either one at a time or in lists. Deposits reach a company only through DepEmpresa
 * links, which ConfiguracionModelo uses to filter the deposits it offers.
 */
namespace EvbeBex.Modelos
{
    // Tablas locales (SQLite) y respuestas de VsServicioRest.
    public class Empresa
    {
        public int IdEmpresa { get; set; }
        public string Descripcion { get; set; }
    }

    public class Deposito
    {
        public int IdDeposito { get; set; }
        public int IdTienda { get; set; }
        public string Descripcion { get; set; }
    }

    /// <summary>
    /// One link row per deposit and company pair; a deposit with no link never appears in the list
    /// for any company.
    /// </summary>
    public class DepEmpresa
    {
        public int IdDeposito { get; set; }
        public int IdEmpresa { get; set; }
        public string Descripcion { get; set; }
    }

    public class Equipo
    {
        public int IdEquipo { get; set; }
        public string Descripcion { get; set; }
    }

    public class Parametro
    {
        public int IdParametro { get; set; }
        public string Descripcion { get; set; }
        public string Valor { get; set; }
    }

    // Una fila por color y talla del artículo, con los precios en las monedas pedidas.
    public class Articulo
    {
        public string IdArt { get; set; }
        public string Des { get; set; }
        public string Color { get; set; }
        public string Talla { get; set; }
        /// <summary>
        /// InicioModelo adds Stk over every row of an article and lists only sizes whose Stk is
        /// above zero.
        /// </summary>
        public decimal Stk { get; set; }
        /// <summary>
        /// An empty Moneda1 or Moneda2 hides that price column on the main screen.
        /// </summary>
        public string Moneda1 { get; set; }
        public decimal Precio1 { get; set; }
        public string Moneda2 { get; set; }
        public decimal Precio2 { get; set; }
    }

    // Ima: la imagen en base64.
    public class Imagen
    {
        public string Ima { get; set; }
        public string Des { get; set; }
    }

    public class ImagenEmp
    {
        public int Id { get; set; }
        public string Desc { get; set; }
        public string Ima { get; set; }
    }

    public class Generica
    {
        public int Id { get; set; }
        public string Desc { get; set; }
    }

    public class Licencia
    {
        public string Id { get; set; }
        public string Descripcion { get; set; }
        public string Contenido { get; set; }
    }
}
