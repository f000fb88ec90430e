/*
 * Two-step device setup. Sincronizar saves the server address, fills the local tables through
 * Sistema and loads the company and equipment lists. Choosing a company refills the deposit list.
 * Guardar stores the chosen ids in Preferences and loads parameters from the server, then opens
 * Inicio as the new main page. EnProceso stays true while the server calls run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvbeBex.Modelos;
using EvbeBex.Servicios;
using EvbeBex.Utilidades;
using EvbeBex.Vistas;

namespace EvbeBex.VistasModelos
{
    public partial class ConfiguracionModelo : ObservableObject
    {
        /// <summary>
        /// Starts with the address saved by an earlier Sincronizar, or empty the first time.
        /// </summary>
        [ObservableProperty] string urlApiRest = Preferences.Get("UrlApiRest", "");
        [ObservableProperty] List<Empresa> empresas;
        [ObservableProperty] Empresa empresaSel;
        [ObservableProperty] List<Deposito> depositos;
        [ObservableProperty] Deposito depositoSel;
        [ObservableProperty] List<Equipo> equipos;
        [ObservableProperty] Equipo equipoSel;
        [ObservableProperty] bool enProceso;

        // Guarda la dirección del servidor y carga las tablas locales para elegir empresa, depósito y equipo.
        [RelayCommand]
        async Task Sincronizar()
        {
            if (string.IsNullOrWhiteSpace(UrlApiRest))
            {
                await Pta.MensajeAsync("Indique la dirección del servidor");
                return;
            }
            EnProceso = true;
            // Saved before the call, so the address is kept even when synchronising fails.
            Preferences.Set("UrlApiRest", UrlApiRest);
            if (await Sistema.SincronizarInicio(UrlApiRest))
            {
                Empresas = BaseDato.Consultar<Empresa>();
                Equipos = BaseDato.Consultar<Equipo>();
            }
            else await Pta.MensajeAsync("No se pudo sincronizar con el servidor");
            EnProceso = false;
        }

        // Solo los depósitos de la empresa elegida.
        partial void OnEmpresaSelChanged(Empresa value)
        {
            // When the selection is cleared, value is null and no link matches a null IdEmpresa,
            // so Depositos becomes empty.
            var deps = BaseDato.Consultar<DepEmpresa>().Where(d => d.IdEmpresa == value?.IdEmpresa).Select(d => d.IdDeposito).ToList();
            Depositos = BaseDato.Consultar<Deposito>().Where(d => deps.Contains(d.IdDeposito)).ToList();
        }

        [RelayCommand]
        async Task Guardar()
        {
            if (EmpresaSel == null || DepositoSel == null || EquipoSel == null)
            {
                await Pta.MensajeAsync("Seleccione empresa, depósito y equipo");
                return;
            }
            EnProceso = true;
            Preferences.Set("IdEmpresa", EmpresaSel.IdEmpresa);
            // The shop id comes from the chosen deposit, not from a separate choice.
            Preferences.Set("IdTienda", DepositoSel.IdTienda);
            Preferences.Set("IdDeposito", DepositoSel.IdDeposito);
            Preferences.Set("IdEquipo", EquipoSel.IdEquipo);
            bool b = await Sistema.CargarParametros(UrlApiRest, EmpresaSel.IdEmpresa, DepositoSel.IdTienda, EquipoSel.IdEquipo);
            // Stored even when false, so a failed load leaves the flag off.
            Preferences.Set("BaseDatosCreada", b);
            EnProceso = false;
            if (!b)
            {
                await Pta.MensajeAsync("No se pudieron cargar los parámetros");
                return;
            }
            // Psi reads the local Parametro table; NroCliente becomes 0 when that row is missing.
            Psi.CargarParametros();
            Application.Current.MainPage = new NavigationPage(new Inicio());
        }
    }
}
