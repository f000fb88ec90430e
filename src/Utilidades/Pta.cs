using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;

namespace EvbeBex.Utilidades
{
    public class Pta
    {
        // En el verificador nadie pulsa Aceptar y el lector sigue escribiendo: el mensaje se
        // muestra sin esperar respuesta.
        public static async Task MensajeAsync(string mensaje)
        {
            await Toast.Make(mensaje, ToastDuration.Long, 20).Show();
        }
    }
}
