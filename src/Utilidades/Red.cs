/*
 * Static helpers for network state and whole-file text I/O. HayConexion is true only for full
 * Internet access, not local or constrained access. EscribirArchivo turns any write error into
 * false, while LeerArchivo lets exceptions reach the caller.
 */
namespace EvbeBex.Utilidades
{
    public class Red
    {
        public static bool HayConexion()
        {
            return Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
        }

        public static async Task<bool> ExisteArchivo(string archivo)
        {
            return await Task.Run(() => File.Exists(archivo));
        }

        public static async Task<string> LeerArchivo(string archivo)
        {
            return await File.ReadAllTextAsync(archivo);
        }

        public static async Task<bool> EscribirArchivo(string archivo, string contenido)
        {
            try
            {
                await File.WriteAllTextAsync(archivo, contenido);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
