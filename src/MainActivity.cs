/*
 * Launcher activity that asks for all-files access when it is missing, makes the window fullscreen
 * and sets a Spanish culture on the starting thread. It also intercepts key presses while
 * PageService reports the Inicio page as current. Typed characters are echoed to the page and
 * gathered in the tecla buffer. Enter hands the buffer to CargarDatos and then clears it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using EvbeBex.Servicios;
using EvbeBex.Vistas;
using EvbeBex.VistasModelos;
using Environment = Android.OS.Environment;

namespace EvbeBex;

[Activity(
    Theme = "@style/Maui.SplashTheme",
    MainLauncher = true,
    ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle? savedInstanceState)
    {
        // Full file access is requested until it is granted: without it the config file at
        // /storage/emulated/0/documents/VsConfig.txt can't be seen.
        if (!Environment.IsExternalStorageManager)
        {

            // This opens the system settings screen for this package and does not wait, so startup
            // continues and the request repeats on every launch until access is granted.
            Intent intent = new Intent();
            intent.SetAction(Android.Provider.Settings.ActionManageAppAllFilesAccessPermission);
            var uri = Android.Net.Uri.FromParts("package", this.PackageName, null);
            intent.SetData(uri);
            this.StartActivity(intent);
        }
        
        
        
        base.OnCreate(savedInstanceState);

        Window.AddFlags(WindowManagerFlags.Fullscreen);
        Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

        SetCulture();
    }

    /// <summary>
    /// Only the current thread's culture changes, so Spanish number and date formats apply to code
    /// on that thread.
    /// </summary>
    private static void SetCulture()
    {
        //Configurar Cultura Local:
        var cultureInfo = new CultureInfo("es-ES");
        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;
    }

    /// <summary>
    /// Holds the characters typed since the last Enter and is shared by every branch of
    /// DispatchKeyEvent.
    /// </summary>
    private string tecla = "";

    public override bool DispatchKeyEvent(KeyEvent? e)
    {

        if (e.Action == KeyEventActions.Down)
        {
            var keyCode = e.KeyCode;
            var pageActual = PageService.Instance.PaginaActual;

            // Keys only get this handling while Inicio is the current page; on any other page they
            // go straight to base handling.
            if (pageActual is Inicio inicioPage)
            {

                if (keyCode == Keycode.Enter)
                {
                    var resetEvent = new ManualResetEventSlim(false);

                    // CargarDatos runs off this thread, and the finally block signals the wait
                    // even if loading throws.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await inicioPage.CargarDatos(this.tecla);
                        }
                        finally
                        {
                            resetEvent.Set();
                        }
                    });

                    // The key thread blocks for up to 5 seconds. On timeout, the buffer is still
                    // cleared and Enter is still consumed.
                    resetEvent.Wait(TimeSpan.FromSeconds(5));
                    this.tecla = string.Empty;
                    return true;
                }
                else
                {
                    // A space is shown on the page but not added to the buffer, so the text sent
                    // on Enter leaves out spaces.
                    if (keyCode == Keycode.Space)
                    {
                        inicioPage.AgregarTexto(" ");
                    }
                    else if (keyCode == Keycode.Del) // Backspace
                    {
                        // BorrarUltimo gets the buffer before trimming. The empty check keeps
                        // Substring from getting a length of -1. For example, "AB" becomes "A".
                        inicioPage.BorrarUltimo(this.tecla);
                        if (this.tecla != "")
                        {
                            this.tecla = this.tecla.Substring(0, this.tecla.Length - 1);
                        }
                    }
                    else if (keyCode >= Keycode.F1 && keyCode <= Keycode.F12)
                    {
                        // Function keys are consumed: they are not buffered and not passed on.
                        return true;
                    }
                    else if (e.UnicodeChar != 0)
                    {
                        // A key with no Unicode value, such as Shift, adds nothing.
                        char c = (char)e.UnicodeChar;
                        inicioPage.AgregarTexto(c.ToString());
                        this.tecla = this.tecla + c;
                    }
                }
            }
        }

        return base.DispatchKeyEvent(e);
    }
}
