/*
 * Gives the app the Android device's identity and runs its start-up routines, all through ApiRest
 * and BaseDato. ValidarLicencia keeps a license file in the app data folder and either verifies it
 * or requests a new one. It closes the app if no license can be obtained or saved.
 * SincronizarInicio and CargarParametros empty local tables and refill them from the REST service,
 * each step running only if the previous one succeeded. ValidarFecha checks a day-month-year text
 * before it is used. Errors reach the user through Pta.MensajeAsync, here or inside the ApiRest
 * call that failed.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using EvbeBex.Modelos;
using EvbeBex.Servicios;



namespace EvbeBex.Utilidades
{
    public class Sistema
    {
        /// <summary>
        /// The secure Android ID serves as the device key in both the verify and the activate
        /// parameter strings.
        /// </summary>
        public static string ObtenerIdEquipoAndroid()
        {
            return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
        }

        public static string ObtenerNombreEquipoAndroid()
        {
            return Android.OS.Build.Model; // output example: "2014817"
        }

        public static async Task ValidarLicencia(string Distribucion)
        {
            try
            {
                // The license file lives in the per-app data directory, so it is lost if the app
                // data is cleared, and the else branch then activates again.
                string AppName = Path.Combine(FileSystem.AppDataDirectory, "Nad.lic");

                if (await Red.ExisteArchivo(AppName))
                {
                    DateTime NuloFecha = new DateTime(1950, 1, 1);
                    string contenidoenc = await Red.LeerArchivo(AppName);
                    bool b = false;

                    // The stored date defaults to 1950-01-01 when it has never been saved. The
                    // flag b becomes true only when the saved date lies in a later year, or in a
                    // later month of the current year, than the clock now shows. In that case the
                    // saved date is reset to now, and the flag is sent as the fourth field of the
                    // verify parameters.
                    DateTime FechaUltLic = Preferences.Get("FechaLicencia", NuloFecha);
                    if ((FechaUltLic.Year > DateTime.Now.Year) ||
                        ((FechaUltLic.Year == DateTime.Now.Year) && (FechaUltLic.Month > DateTime.Now.Month)))
                    {
                        b = true;
                        Preferences.Set("FechaLicencia", DateTime.Now);
                    }

                    // Verificar licencia
                    IEnumerable<Licencia> Lic = await ApiRest.VerificarLicencia(Psi.NroCliente.ToString() + ";" + Sistema.ObtenerIdEquipoAndroid() +
                        ";" + Distribucion + ";" + b.ToString(), contenidoenc);

                    // ApiRest returns null when the list is empty or the server reports an error,
                    // so FirstOrDefault is never null here. Any Id other than "1" makes the app
                    // activate again, sending the device model in place of the flag. A null
                    // result, which covers no network, skips this branch and lets the app go on.
                    if ((Lic != null) && (Lic.FirstOrDefault().Id != "1"))
                    { // Activar licencia
                        Lic = await ApiRest.ActivarLicencia(Psi.NroCliente.ToString() + ";" + Sistema.ObtenerIdEquipoAndroid() +
                            ";" + Sistema.ObtenerNombreEquipoAndroid() + ";" + Distribucion, contenidoenc);
                        // A non-empty Contenido is the new license text, and it replaces the file.
                        if ((Lic != null) && (Lic.FirstOrDefault().Contenido != ""))
                        {
                            bool res = await Red.EscribirArchivo(AppName, Lic.FirstOrDefault().Contenido);
                            // On a failed write the user sees the message, and after five seconds
                            // the app quits.
                            if (!res)
                            {
                                await Pta.MensajeAsync("No se puede crear archivo de Licencia");
                                await Task.Delay(5000);
                                Application.Current.Quit();
                                return;
                            }
                        }
                        else
                        {
                            // A failed activation has already been reported inside ApiRest, so the
                            // app only waits and quits.
                            await Task.Delay(5000);
                            Application.Current.Quit();
                            return;
                        }
                    }
                }
                else
                {
                    // With no file, activation is sent with empty content. Saving FechaLicencia
                    // after a successful write starts the date check used on the next run.
                    IEnumerable<Licencia> Lic = await ApiRest.ActivarLicencia(Psi.NroCliente.ToString() + ";" + Sistema.ObtenerIdEquipoAndroid() +
                        ";" + Sistema.ObtenerNombreEquipoAndroid() + ";" + Distribucion, "");
                    if ((Lic != null) && (Lic.FirstOrDefault().Contenido != ""))
                    {
                        bool res = await Red.EscribirArchivo(AppName, Lic.FirstOrDefault().Contenido);
                        if (!res)
                        {
                            await Pta.MensajeAsync("No se puede crear archivo de Licencia");
                            await Task.Delay(5000);
                            Application.Current.Quit();
                            return;
                        }
                        else
                        {
                            Preferences.Set("FechaLicencia", DateTime.Now);
                        }
                    }
                    else
                    {
                        await Task.Delay(5000);
                        Application.Current.Quit();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is only shown to the user. The app keeps running without a license
                // decision.
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
        }

        /// <summary>
        /// A null UrlApiRest returns false without touching the database. Otherwise the address
        /// itself is not used, since ApiRest reads its own preference.
        /// </summary>
        public static async Task<bool> SincronizarInicio(string UrlApiRest)
        {
            bool b = false;
            if (UrlApiRest != null)
            {
                // Cargar todas las tablas
                BaseDato.CrearBD();
                // The tables are cleared in a chain: each delete runs only if the previous one
                // returned true. A failure part-way leaves the earlier tables empty.
                b = await BaseDato.EliminarTodosReg<DepEmpresa>();
                if (b)
                    b = await BaseDato.EliminarTodosReg<Equipo>();
                if (b)
                    b = await BaseDato.EliminarTodosReg<Deposito>();
                if (b)
                    b = await BaseDato.EliminarTodosReg<Empresa>();

                string nomEmp = "";
                if (b)
                {
                    IEnumerable<Empresa> Empresas = await ApiRest.RecibirEmpresa();
                    if (Empresas != null)
                    {
                        b = await BaseDato.AgregarReg<Empresa>(Empresas.ToList());
                        foreach (var m in Empresas)
                        {
                            // nomEmp takes its value when any company description contains the
                            // searched text. It is then passed to RecibirEquipo.
                            if (m.Descripcion.Contains("PHOENIX"))
                                nomEmp = "GarsaVel";
                        }
                    }
                    else b = false;
                }

                // Each download step runs only while b is still true. A null download sets b to
                // false and stops the chain. Otherwise b becomes the insert result.
                if (b)
                {
                    IEnumerable<Deposito> Depositos = await ApiRest.RecibirDeposito();
                    if (Depositos != null)
                        b = await BaseDato.AgregarReg<Deposito>(Depositos.ToList());
                    else b = false;
                }
                if (b)
                {
                    IEnumerable<DepEmpresa> DepEmpresas = await ApiRest.RecibirDepEmpresa();
                    if (DepEmpresas != null)
                        b = await BaseDato.AgregarReg<DepEmpresa>(DepEmpresas.ToList());
                    else b = false;
                }
                if (b)
                {
                    IEnumerable<Equipo> Equipos = await ApiRest.RecibirEquipo(nomEmp);
                    if (Equipos != null)
                        b = await BaseDato.AgregarReg<Equipo>(Equipos.ToList());
                    else b = false;
                }
            }
            return b;
        }

        /// <summary>
        /// Same pattern for a single table: the Parametro rows are cleared, then refilled for the
        /// given company, store and device. False is returned on a null URL, a failed delete, a
        /// failed download or a failed insert.
        /// </summary>
        public static async Task<bool> CargarParametros(string UrlApiRest, int IdEmp, int IdTienda, int IdEquipo)
        {
            bool res = false;
            if (UrlApiRest != null)
            {
                //  Cargar Parámetros
                res = await BaseDato.EliminarTodosReg<Parametro>();
                if (res)
                {
                    IEnumerable<Parametro> Parametros = await ApiRest.RecibirParametro(IdEmp, IdTienda, IdEquipo);
                    if (Parametros != null)
                        res = await BaseDato.AgregarReg<Parametro>(Parametros.ToList());
                    else res = false;
                }
            }
            return res;
        }

        public static async Task<bool> ValidarFecha(string sFecha)
        {
            bool b = false;
            // A null or empty text returns false with no message shown.
            if ((sFecha != null) && (sFecha != ""))
            {

                // The text must have exactly three parts separated by "-", in the order day,
                // month, year.
                string[] arrFecha = sFecha.Split("-");
                if (arrFecha.Length == 3)
                {
                    if (!short.TryParse(arrFecha[0], out short dia) || (dia < 0) || (dia > 31))
                    {
                        await Pta.MensajeAsync("Dia Invalido");
                        return false; // Dia Invalido
                    }
                    if (!short.TryParse(arrFecha[1], out short mes) || (mes < 0) || (mes > 12))
                    {
                        await Pta.MensajeAsync("Mes Invalido");
                        return false; // Mes Invalido
                    }
                    // A parsed year below 90 has 2000 added, so "5" or "05" becomes 2005. "95"
                    // stays 95 and then fails the 1950–2100 range.
                    if (short.TryParse(arrFecha[2], out short anio) && anio < 90)
                        arrFecha[2] = (anio + 2000).ToString();
                    if (!short.TryParse(arrFecha[2], out anio) || (anio < 1950) || (anio > 2100))
                    {
                        await Pta.MensajeAsync("Año Invalido");
                        return false; // Año Invalido
                    }
                    // Convierte fecha para que la libreria de c# verifique si fecha es correcta
                    try
                    {
                        // The range checks cannot catch impossible combinations such as day 31 of
                        // month 2. Joining with "/" and parsing with Spanish culture, which reads
                        // day first, makes DateTime reject them, and the catch below shows that
                        // message.
                        DateTime.Parse(string.Join("/", arrFecha), new CultureInfo("es-ES"));
                        return true;
                    }
                    catch (Exception ex)
                    {
                        await Pta.MensajeAsync("Fecha Invalida " + ex.Message);
                        return false; // Fecha Invalida
                    }
                }
                else
                {
                    await Pta.MensajeAsync("Fecha Invalida");
                    return false; // Fecha Invalida
                }
            }
            else
            {
                return false; // Fecha erronea
            }
        }
    }
}
