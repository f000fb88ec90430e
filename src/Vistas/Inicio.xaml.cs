/*
 * Handles scanned article codes on a page that validates each one through the view model and
 * resets the display after a failed read or a minute after a good one. AgregarTexto and
 * BorrarUltimo update textoAcumulado on the main thread. CargarDatos exits the app for one fixed
 * code, and on a valid code restarts a shared one-minute timer whose expiry calls LimpiarTexto.
 * LimpiarTexto shows framePrimario, hides frameSecundario and empties the accumulated text.
 */
using System.Timers;
using EvbeBex.Modelos;
using EvbeBex.Servicios;
using EvbeBex.VistasModelos;

namespace EvbeBex.Vistas;

public partial class Inicio : ContentPage
{
    private readonly InicioModelo viewModel;
    /// <summary>
    /// Static, so every Inicio instance shares this one timer; each valid read in CargarDatos
    /// replaces it.
    /// </summary>
    public static System.Timers.Timer TimerPantalla; // Declaración del temporizador

    public Inicio()
    {
        InitializeComponent();

        // Asigna el ViewModel a la vista
        viewModel = new InicioModelo();
        BindingContext = viewModel;
        PageService.Instance.PaginaActual = this;

        

        
    }

   
    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Verifica si el ViewModel ya fue inicializado
        if (viewModel != null)
        {
            // Ejecuta el comando para cargar los datos iniciales
            viewModel.CargarAlInicioModelo.ExecuteAsync("");
        }
    }






    public void BorrarUltimo(string texto)
    {
        // The update is queued on the UI thread, so textoAcumulado changes after this method
        // returns.
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
        {
            // Quita el último carácter del texto
            if (texto != "")
                textoAcumulado = texto.Substring(0, texto.Length - 1);
        });
    }
    public void AgregarTexto(string texto)
    {
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
        {


        // Acumula el texto del código de barras
        textoAcumulado += texto;
        });
    }

    string textoAcumulado = "";

    public async Task LimpiarTexto()
    {
         // Task.Run only queues the UI work, so the awaited task can finish before the frames
         // change.
         await Task.Run(() =>
        {
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(async () =>
            {
                framePrimario.IsVisible = true;
                frameSecundario.IsVisible = false;
                textoAcumulado = "";
            });

        });
    }


    public async Task CargarDatos(string ArtLeido)
    {
        
        if (ArtLeido != null && ArtLeido != "")
        {

            // This exact code closes the app instead of being validated.
            if (ArtLeido == "00112233445566")
            {
                Salir();
                return;
            }

            bool resp = await viewModel.ValidarArt(ArtLeido);

            if (resp == true)
            {
                // Stopping and disposing the previous timer lets only the latest valid read count
                // down the minute.
                if (TimerPantalla != null)
                {
                    TimerPantalla.Stop();
                    TimerPantalla.Dispose();
                }
                // Crear y configurar el temporizador
                TimerPantalla = new System.Timers.Timer();
                TimerPantalla.Interval = 60000; // 1 min (en milisegundos)
                // The handler stops and disposes its own timer, so it fires once.
                TimerPantalla.Elapsed += async (sender, args) =>
                {
                    // Parar el temporizador al cumplirse el minuto
                    ((System.Timers.Timer)sender).Stop();
                    ((System.Timers.Timer)sender).Dispose();


                    await LimpiarTexto();


                };
                TimerPantalla.Start(); // Inicia el temporizador
            }

            else
            {
                await LimpiarTexto();
                return;
            }
        }
        else
        {
            // Null or empty input resets the display like a rejected code.
            await LimpiarTexto();
        }




    }

   

    public void Salir()
    {
        if (Application.Current != null)
        {
            Application.Current.Quit();
        }
    }
}
