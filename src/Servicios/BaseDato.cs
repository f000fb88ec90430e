/*
 * Keeps one SQLite connection to EvbeBex.db3 in the app data folder, opened on first use and
 * shared by every call. Consultar reads on the calling thread and throws from SQLite if CrearBD
 * has not created the table. Deletes and inserts run on a worker thread.
 */
using EvbeBex.Modelos;
using EvbeBex.Utilidades;
using SQLite;

namespace EvbeBex.Servicios
{
    public class BaseDato
    {
        static SQLiteConnection bd;

        static SQLiteConnection Bd => bd ??= new SQLiteConnection(Path.Combine(FileSystem.AppDataDirectory, "EvbeBex.db3"));

        public static void CrearBD()
        {
            Bd.CreateTables<Empresa, Deposito, DepEmpresa, Equipo, Parametro>();
        }

        public static List<T> Consultar<T>() where T : new()
        {
            return Bd.Table<T>().ToList();
        }

        public static Task<bool> EliminarTodosReg<T>()
        {
            return Ejecutar(() => Bd.DeleteAll<T>());
        }

        public static Task<bool> AgregarReg<T>(List<T> registros)
        {
            return Ejecutar(() => Bd.InsertAll(registros));
        }

        /// <summary>
        /// Any exception becomes a toast with the innermost message and a false result, so callers
        /// branch on the result instead of catching.
        /// </summary>
        static async Task<bool> Ejecutar(Func<int> accion)
        {
            try
            {
                await Task.Run(accion);
                return true;
            }
            catch (Exception ex)
            {
                await Pta.MensajeAsync(ex.GetBaseException().Message);
                return false;
            }
        }
    }
}
