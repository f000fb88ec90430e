using EvbeBex.Modelos;
using EvbeBex.Servicios;
using EvbeBex.Utilidades;
using EvbeBex.Vistas;
using EvbeBex.VistasModelos;
using Xunit;
using static EvbeBex.Tests.Kiosco;

namespace EvbeBex.Tests;

public class PruebasKiosco
{
    [Fact]
    public async Task LaConfiguracionGuardaLosAjustesYLasTablasYAbreInicio()
    {
        await Configurar();
        // Configurar has already saved the settings, so this second start reads them and opens
        // Inicio directly instead of Configuracion.
        var actividad = Iniciar();
        await Cargado();

        // Only one intent is launched during these starts, and it is the all-files-access settings
        // screen.
        Assert.Equal(Android.Provider.Settings.ActionManageAppAllFilesAccessPermission, Assert.Single(actividad.Iniciadas).Action);
        Assert.Equal(Url, Preferences.Get("UrlApiRest", ""));
        Assert.True(Preferences.Get("BaseDatosCreada", false));
        // The expected values follow the order of the key array, read with 0 as the default.
        Assert.Equal([1, 1, 10, 5], new[] { "IdEmpresa", "IdTienda", "IdDeposito", "IdEquipo" }.Select(k => Preferences.Get(k, 0)));
        Assert.Equal(2, BaseDato.Consultar<Empresa>().Count);
        Assert.Equal(2, BaseDato.Consultar<Equipo>().Count);
        Assert.Equal(1025, Psi.NroCliente);
        var inicio = (InicioModelo)Pagina.BindingContext;
        Assert.Equal("USD,VES", Preferences.Get("MonedasPrecios", ""));
        Assert.NotNull(inicio.LogoImagen1);
        Assert.True(inicio.VerPrimario);

        Assert.False(await Sistema.CargarParametros(Url, 3, 1, 5));
        Assert.Equal(["Empresa sin parámetros"], Avisos());
    }

    [Fact]
    public async Task UnaDireccionVaciaOErroneaMuestraElErrorYSeQuedaEnConfiguracion()
    {
        // With no preferences file, the start shows the Configuracion screen.
        File.Delete(Preferencias);
        Iniciar();
        var config = (ConfiguracionModelo)Pagina.BindingContext;

        // An empty address is rejected with its own message before any request is made.
        config.UrlApiRest = "";
        await config.SincronizarCommand.ExecuteAsync(null);
        Assert.Equal(["Indique la dirección del servidor"], Avisos());

        // A port that was just freed has nothing listening, so synchronising fails. Last is used
        // because other toasts may come before the final one.
        config.UrlApiRest = "http://127.0.0.1:" + PuertoLibre() + "/VsServicioRest/";
        await config.SincronizarCommand.ExecuteAsync(null);
        Assert.Equal("No se pudo sincronizar con el servidor", Avisos().Last());
        Assert.Null(config.Empresas);
        Assert.IsType<Configuracion>(Pagina);
    }

    [Fact]
    public async Task UnCodigoConocidoMuestraElArticuloYAlMinutoVuelveLaBienvenida()
    {
        await Configurar();
        var actividad = Iniciar();
        await Cargado();
        var inicio = (Inicio)Pagina;
        var modelo = (InicioModelo)inicio.BindingContext;

        // Shift, space and F1 never reach the code read; backspace drops the last key.
        Teclear(actividad, "^770123 45678*99<0");

        // Worked example: dropping ^, the space and * from "^770123 45678*99<0" leaves
        // 77012345678990, then < removes the final 9 before 0 is typed, giving 7701234567890. The
        // Enter that Teclear appends submits the code.
        Assert.Equal("7701234567890", modelo.ArtOriginal);
        Assert.Equal("CAMISA OXFORD", modelo.ArtDesc);
        Assert.Equal(("USD 19,90", "VES 725,50"), (modelo.ArtPrecCol1, modelo.ArtPrecCol2));
        Assert.True(modelo.VerPrecC1 && modelo.VerPrecC2 && modelo.VerImg && modelo.VerPromo && modelo.VerColores);
        Assert.Equal("Stock: 10", modelo.LblStk);
        Assert.Equal(("AZUL", "S: 3  M: 5"), (modelo.ColorSel, modelo.LblDesT));
        Assert.Equal("2x1 EN CAMISAS", Assert.Single(modelo.ListaPromo).Desc);
        Assert.False(inicio.FindByName<VisualElement>("framePrimario").IsVisible);

        // A short timer interval lets the welcome frame return within the 500 ms wait.
        Inicio.TimerPantalla.Interval = 50;
        await Task.Delay(500);
        Assert.True(inicio.FindByName<VisualElement>("framePrimario").IsVisible);
        Assert.False(inicio.FindByName<VisualElement>("frameSecundario").IsVisible);
    }

    [Fact]
    public async Task UnCodigoDesconocidoMuestraElMensajeYLaBienvenida()
    {
        await Configurar();
        var actividad = Iniciar();
        await Cargado();
        Teclear(actividad, "7701234567890");
        // Scanning the unknown code after a known one shows that the article view gives way to the
        // welcome frame.
        Teclear(actividad, "999");

        Assert.Equal(["Código 999 no registrado"], Avisos());
        Assert.True(Pagina.FindByName<VisualElement>("framePrimario").IsVisible);
        Assert.False(Pagina.FindByName<VisualElement>("frameSecundario").IsVisible);
    }

    [Fact]
    public async Task LosBotonesRecorrenColoresYPromociones()
    {
        await Configurar();
        var actividad = Iniciar();
        await Cargado();
        Teclear(actividad, "7701234567890");
        var modelo = (InicioModelo)Pagina.BindingContext;
        // Buttons are picked by their order in the visual tree: the first two step through
        // promotions and the last two through colours.
        var botones = Pagina.GetVisualTreeDescendants().OfType<Button>().ToList();
        Button menosPro = botones[0], masPro = botones[1], menos = botones[2], mas = botones[3];

        mas.SendClicked();
        mas.SendClicked();
        Assert.Equal(("BLANCO", "L: 2"), (modelo.ColorSel, modelo.LblDesT));
        menos.SendClicked();
        Assert.Equal(("AZUL", "S: 3  M: 5"), (modelo.ColorSel, modelo.LblDesT));

        masPro.SendClicked();
        masPro.SendClicked();
        Assert.Equal("10% PAGANDO EN EFECTIVO", Assert.Single(modelo.ListaPromo).Desc);
        menosPro.SendClicked();
        Assert.Equal("2x1 EN CAMISAS", Assert.Single(modelo.ListaPromo).Desc);
    }

    [Fact]
    public async Task ElCodigoDeSalidaCierraLaAplicacion()
    {
        await Configurar();
        var actividad = Iniciar();
        await Cargado();
        // This code finishes the activity instead of looking up an article.
        Teclear(actividad, "00112233445566");
        Assert.True(actividad.IsFinishing);
    }

    [Fact]
    public async Task LaLicenciaRechazadaMuestraElMotivoYCierraLaAplicacion()
    {
        await Configurar();
        var actividad = Iniciar();
        await Cargado();
        await Sistema.ValidarLicencia("VERIFICADOR");
        Assert.Equal(["Licencia no autorizada para este equipo"], Avisos());
        Assert.True(actividad.IsFinishing);
    }

    [Fact]
    public async Task ValidarFechaAceptaDiaMesAnioYRechazaCadaRango()
    {
        File.Delete(Preferencias); // on setup, so no Inicio load runs on into the next test
        Iniciar();
        Assert.True(await Sistema.ValidarFecha("15-08-26"));
        Assert.True(await Sistema.ValidarFecha("15-08-2026"));
        Assert.Empty(Avisos());
        // Each bad date returns false and queues exactly one toast. StartsWith is used because the
        // message for 31-02-26 carries a trailing space. That date passes the day and month range
        // checks but still fails as a whole date.
        foreach (var (fecha, mensaje) in new[] { ("32-08-26", "Dia Invalido"), ("1A-08-26", "Dia Invalido"), ("15-13-26", "Mes Invalido"), ("15-08-2101", "Año Invalido"), ("15/08/26", "Fecha Invalida"), ("31-02-26", "Fecha Invalida ") })
        {
            Assert.False(await Sistema.ValidarFecha(fecha));
            Assert.StartsWith(mensaje, Assert.Single(Avisos()));
        }
    }
}
