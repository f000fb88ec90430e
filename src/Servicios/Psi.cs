using EvbeBex.Modelos;

namespace EvbeBex.Servicios
{
    // Parámetros del sistema, leídos de la tabla local Parametro.
    public class Psi
    {
        public static int NroCliente { get; set; }

        public static void CargarParametros()
        {
            var parametros = BaseDato.Consultar<Parametro>();
            NroCliente = int.Parse(parametros.FirstOrDefault(p => p.Descripcion == "NroCliente")?.Valor ?? "0");
        }
    }
}
