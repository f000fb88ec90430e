using EvbeBex.Modelos;
using EvbeBex.Utilidades;
using System.Net.Http;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using System.IO.Compression;

namespace EvbeBex.Servicios
{
    internal class ApiRest
    {
        static HttpClient cliente;

        static void IniciarCliente()
        {
            cliente = new HttpClient()
            {
#if ANDROID
                BaseAddress = new Uri(Preferences.Get("UrlApiRest", "http://??/VsServicioRest/"))
#elif WINDOWS
            BaseAddress = new Uri(Preferences.Get("UrlApiRest", "http://??/VsServicioRest/"))
#endif
            };
        }
        public static async Task<IEnumerable<Parametro>?> RecibirParametro(int IdEmp, int IdTienda, int IdEquipo)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();
                    string parm = IdEmp.ToString() + ";" + IdTienda.ToString() + ";" + IdEquipo.ToString();

                    IEnumerable<Parametro> Parametros = JsonConvert.DeserializeObject<IEnumerable<Parametro>>(await cliente.GetStringAsync("Api/Parametro/ConsParametros?Params=" + CambiarString(parm)));
                    if (Parametros != null && Parametros.Any() && Parametros.FirstOrDefault().IdParametro == -1)
                    {
                        await Pta.MensajeAsync(Parametros.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (Parametros != null && !Parametros.Any())
                    {
                        await Pta.MensajeAsync("Error al Consultar Parametros");
                        return null;
                    }
                    return Parametros;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Empresa>?> RecibirEmpresa()
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    IEnumerable<Empresa> Empresa = JsonConvert.DeserializeObject<IEnumerable<Empresa>>(await cliente.GetStringAsync("Api/Empresa/ConsEmpresa"));
                    if (Empresa != null && Empresa.Any() && Empresa.FirstOrDefault().IdEmpresa == -1)
                    {
                        await Pta.MensajeAsync(Empresa.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (Empresa != null && !Empresa.Any())
                    {
                        await Pta.MensajeAsync("Empresa no Valida");
                        return null;
                    }
                    return Empresa;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Deposito>?> RecibirDeposito()
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    IEnumerable<Deposito> Deposito = JsonConvert.DeserializeObject<IEnumerable<Deposito>>(await cliente.GetStringAsync("Api/Deposito/ConsDeposito"));
                    if (Deposito != null && Deposito.Any() && Deposito.FirstOrDefault().IdDeposito == -1)
                    {
                        await Pta.MensajeAsync(Deposito.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (Deposito != null && !Deposito.Any())
                    {
                        await Pta.MensajeAsync("Deposito no Valido");
                        return null;
                    }
                    return Deposito;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<DepEmpresa>?> RecibirDepEmpresa()
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    IEnumerable<DepEmpresa> DepEmpresa = JsonConvert.DeserializeObject<IEnumerable<DepEmpresa>>(await cliente.GetStringAsync("Api/Deposito/ConsDepositoEmp"));
                    if (DepEmpresa != null && DepEmpresa.Any() && DepEmpresa.FirstOrDefault().IdDeposito == -1)
                    {
                        await Pta.MensajeAsync(DepEmpresa.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (DepEmpresa != null && !DepEmpresa.Any())
                    {
                        await Pta.MensajeAsync("Deposito / Empresa no Valido");
                        return null;
                    }
                    return DepEmpresa;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Equipo>?> RecibirEquipo(string nomEmp)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    string param = "?TipoAplicacion=CT";
                    IEnumerable<Equipo> Equipo = JsonConvert.DeserializeObject<IEnumerable<Equipo>>(await cliente.GetStringAsync("Api/Equipo/ConsEquipo" + param));

                    if (Equipo != null && Equipo.Any() && Equipo.FirstOrDefault().IdEquipo == -1)
                    {
                        await Pta.MensajeAsync(Equipo.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (Equipo != null && !Equipo.Any())
                    {
                        await Pta.MensajeAsync("No se encontraron Equipos");
                        return null;
                    }
                    return Equipo;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Articulo>?> ConsArtStk(string param)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    // Enviar las monedas configuradas
                    param = param + ";" + Preferences.Get("MonedasPrecios", "");

                    param = CambiarString(param);
                    IEnumerable<Articulo> Articulo = JsonConvert.DeserializeObject<IEnumerable<Articulo>>(await cliente.GetStringAsync("Api/Stock/ConsStockPrecio?Params=" + param));
                    if ((Articulo != null) && (Articulo.Any()) && (Articulo.FirstOrDefault().IdArt == "-1"))
                    {
                        await Pta.MensajeAsync(Articulo.FirstOrDefault().Des);
                        return null;
                    }
                    if (Articulo != null && !Articulo.Any())
                    {
                        await Pta.MensajeAsync("Error al Consultar Articulo");
                        return null;
                    }
                    return Articulo;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Imagen>?> ConsArtImagen(int IdEmp, int IdTienda, string IdArt)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    IEnumerable<Imagen> ArtImagen = JsonConvert.DeserializeObject<IEnumerable<Imagen>>(await cliente.GetStringAsync($"Api/Articulo/ConsArtImagen?IdEmp={IdEmp}&IdTie={IdTienda}&IdArt={CambiarString(IdArt)}"));
                    if ((ArtImagen != null) && (ArtImagen.Any()) && (ArtImagen.FirstOrDefault().Ima == "-1"))
                    {
                        await Pta.MensajeAsync(ArtImagen.FirstOrDefault().Des);
                        return null;
                    }
                    if (ArtImagen != null && !ArtImagen.Any())
                        return null;
                    return ArtImagen;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<ImagenEmp>?> ConsEmpImagen(int IdEmp, int IdTienda, int IdDep)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    IEnumerable<ImagenEmp> EmpImagen = JsonConvert.DeserializeObject<IEnumerable<ImagenEmp>>(await cliente.GetStringAsync($"Api/Empresa/ConsEmpDatos?IdEmp={IdEmp}&IdTie={IdTienda}&IdDep={IdDep}"));
                    if ((EmpImagen != null) && (EmpImagen.Any()) && (EmpImagen.FirstOrDefault().Id == -1))
                    {
                        await Pta.MensajeAsync(EmpImagen.FirstOrDefault().Desc);
                        return null;
                    }
                    if (EmpImagen != null && !EmpImagen.Any())
                        return null;
                    return EmpImagen;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Parametro>?> ConsVerificadorParam(string param)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    param = CambiarString(param);
                    IEnumerable<Parametro> Parametros = JsonConvert.DeserializeObject<IEnumerable<Parametro>>(await cliente.GetStringAsync("Api/Parametro/ConsVerificadorParam?Params=" + param));
                    if (Parametros != null && Parametros.Any() && Parametros.FirstOrDefault().IdParametro == -1)
                    {
                        await Pta.MensajeAsync(Parametros.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (Parametros != null && !Parametros.Any())
                    {
                        await Pta.MensajeAsync("Error al Consultar Parametros del Verificador");
                        return null;
                    }
                    return Parametros;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }


        static string CambiarString(string cadena)
        {
            cadena = cadena.Replace("%", "%25");
            cadena = cadena.Replace("<", "%3C").Replace(">", "%3E").Replace("#", "%23");
            cadena = cadena.Replace("+", "%2B").Replace("{", "%7B").Replace("}", "%7D");
            cadena = cadena.Replace("|", "%7C").Replace("\\", "%5C").Replace("^", "%5E");
            cadena = cadena.Replace("~", "%7E").Replace("[", "%5B").Replace("]", "%5D");
            cadena = cadena.Replace("‘", "%60").Replace("/", "%2F");
            cadena = cadena.Replace("?", "%3F").Replace(":", "%3A").Replace("@", "%40");
            cadena = cadena.Replace("&", "%26").Replace("$", "%24");
            return cadena;
        }

        public static async Task<ObservableCollection<Generica>?> ConsPromociones(string Param)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    Param = CambiarString(Param);
                    ObservableCollection<Generica> Gen = JsonConvert.DeserializeObject<ObservableCollection<Generica>>(await cliente.GetStringAsync("Api/Promo/ConsPromociones?Params=" + Param));
                    if (Gen != null && Gen.Any() && Gen.FirstOrDefault().Id == -1)
                    {
                        await Pta.MensajeAsync(Gen.FirstOrDefault().Desc);
                        return null;
                    }
                    return Gen;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }

        public static async Task<IEnumerable<Licencia>?> ActivarLicencia(string param, string contenido)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    param = CambiarString(param);
                    IEnumerable<Licencia> Lic = JsonConvert.DeserializeObject<IEnumerable<Licencia>>(await cliente.GetStringAsync("Api/Licencia/ActivarLicencia?Params=" + param +
                        "&ContenidoEnc=" + contenido));
                    if (Lic.Any() && Lic.FirstOrDefault().Id == "-1")
                    {
                        await Pta.MensajeAsync(Lic.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (!Lic.Any())
                    {
                        await Pta.MensajeAsync("Error al Activar Licencia");
                        return null;
                    }                   
                    return Lic;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
        public static async Task<IEnumerable<Licencia>?> VerificarLicencia(string param, string contenidoenc)
        {
            try
            {
                if (Red.HayConexion())
                {
                    IniciarCliente();

                    param = CambiarString(param);
                    IEnumerable<Licencia> Lic = JsonConvert.DeserializeObject<IEnumerable<Licencia>>(await cliente.GetStringAsync("Api/Licencia/VerificarLicencia?Params=" + param +
                        "&ContenidoEnc=" + contenidoenc));
                    if (Lic.Any() && Lic.FirstOrDefault().Id == "-1")
                    {
                        await Pta.MensajeAsync(Lic.FirstOrDefault().Descripcion);
                        return null;
                    }
                    if (!Lic.Any())
                    {
                        await Pta.MensajeAsync("Error al Verificar Licencia");
                        return null;
                    }
                    return Lic;
                }
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
            }
            return null;
        }
    }
}
