using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.Runtime;
using Android.Views;
using CommunityToolkit.Maui.Alerts;
using EvbeBex.Vistas;
using EvbeBex.VistasModelos;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvbeBex.Tests;

// Starts the app as Android does, on a clean data folder, against the server stand-in on a free
// loopback port.
static class Kiosco
{
    static readonly string servidor = "http://127.0.0.1:" + PuertoLibre();
    public static readonly string Url = servidor + "/VsServicioRest/";

    public static readonly string Preferencias = Path.Combine(Directory.CreateTempSubdirectory("evbebex").FullName, "preferencias.json");

    static Kiosco()
    {
        Environment.SetEnvironmentVariable("EVBEBEX_DATOS", Path.GetDirectoryName(Preferencias));
        var programa = Assembly.Load("VsServicioRest").EntryPoint!;
        new Thread(() => programa.Invoke(null, [new[] { "--urls", servidor }])) { IsBackground = true }.Start();
        using var cliente = new HttpClient();
        for (int i = 0; i < 100; i++)
            try { cliente.GetStringAsync(Url + "Api/Empresa/ConsEmpresa").Wait(); return; }
            catch (AggregateException) { Thread.Sleep(100); }
    }

    public static int PuertoLibre()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return puerto;
    }

    public static MainActivity Iniciar()
    {
        new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
        var actividad = new MainActivity();
        actividad.PerformCreate(null);
        Avisos();
        return actividad;
    }

    public static Page Pagina => Application.Current!.Windows[0].Page is NavigationPage n ? n.CurrentPage : Application.Current.Windows[0].Page!;

    // First start on no settings, the setup screen filled as a user would.
    public static async Task Configurar()
    {
        File.Delete(Preferencias);
        Iniciar();
        var config = (ConfiguracionModelo)Assert.IsType<Configuracion>(Pagina).BindingContext;
        config.UrlApiRest = Url;
        await config.SincronizarCommand.ExecuteAsync(null);
        config.EmpresaSel = config.Empresas[0];
        config.DepositoSel = config.Depositos[0];
        config.EquipoSel = config.Equipos[0];
        await config.GuardarCommand.ExecuteAsync(null);
        await Cargado();
    }

    // Inicio's first load; the start that precedes it runs in the test itself, so that the
    // culture MainActivity sets flows on as it does from Android's UI thread.
    public static Task Cargado() => ((InicioModelo)Assert.IsType<Inicio>(Pagina).BindingContext).CargarAlInicioModelo.ExecutionTask!;

    // Keys as the scanner sends them; '<' is backspace, '*' is F1, '^' is Shift.
    public static void Teclear(MainActivity actividad, string teclas)
    {
        foreach (char c in teclas + "\n")
            actividad.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, c switch
            {
                '\n' => Keycode.Enter, ' ' => Keycode.Space, '<' => Keycode.Del, '*' => Keycode.F1, '^' => Keycode.ShiftLeft, _ => Keycode.Num0 + (c - '0')
            }));
    }

    public static List<string> Avisos()
    {
        var avisos = new List<string>();
        while (Toast.Shown.TryDequeue(out var a))
            avisos.Add(a);
        return avisos;
    }
}
