// Stand-in for Android and for MAUI's Android layer: only what EvbeBex's files call, so the
// app runs on plain net10.0. Keycode keeps Android's numbers.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// A fixed name here; on Android the package name comes from the installed app.
        /// </summary>
        public string PackageName => "com.evbebex.verificador";
        public ContentResolver ContentResolver { get; } = new();
        public List<Intent> Iniciadas { get; } = new();
        /// <summary>
        /// Only records the intent in Iniciadas; Android would start the matching activity.
        /// </summary>
        public virtual void StartActivity(Intent intent) => Iniciadas.Add(intent);
    }

    public class ContentResolver { }

    public class Intent
    {
        public string Action { get; private set; }
        public Intent SetAction(string action) { Action = action; return this; }
        /// <summary>
        /// The URI is ignored here, while Android stores it as the intent's data.
        /// </summary>
        public Intent SetData(Android.Net.Uri data) => this;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }
}

namespace Android.Net
{
    public class Uri
    {
        /// <summary>
        /// Returns an empty Uri and ignores its parts; Android builds an opaque URI from the
        /// scheme, part and fragment.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) => new();
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Build
    {
        /// <summary>
        /// The host machine's name, where Android gives the device's model name.
        /// </summary>
        public static string Model => System.Environment.MachineName;
    }

    public static class Environment
    {
        /// <summary>
        /// Always false here; Android reports whether the app holds all-files access.
        /// </summary>
        public static bool IsExternalStorageManager => false;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Only android_id is answered, from /etc/machine-id; any other name, or no such file,
            /// gives null, while Android reads any secure setting.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) =>
                name == AndroidId && File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim()[..16] : null;
        }
    }
}

namespace Android.Views
{
    public enum KeyEventActions { Down, Up }

    public enum Keycode
    {
        Unknown = 0, Num0 = 7, Num9 = 16, A = 29, Z = 54, ShiftLeft = 59, Space = 62, Enter = 66, Del = 67,
        F1 = 131, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public class KeyEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }

        // Character of the key on the scanner's keymap (upper-case letters); 0 for any other key.
        public int UnicodeChar => KeyCode switch
        {
            >= Keycode.Num0 and <= Keycode.Num9 => '0' + (KeyCode - Keycode.Num0),
            >= Keycode.A and <= Keycode.Z => 'A' + (KeyCode - Keycode.A),
            Keycode.Space => ' ',
            _ => 0
        };
    }

    [Flags]
    public enum WindowManagerFlags { ForceNotFullscreen = 0x800, Fullscreen = 0x400 }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    public class Application : Context
    {
        public static Context Context { get; protected set; }
        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        public Android.Views.Window Window { get; } = new();
        public bool IsFinishing { get; private set; }
        public event Action Finished;

        // What Android does to start the activity.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        /// <summary>
        /// Returns false without dispatching; Android's Activity passes the event to its window and
        /// views.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e) => false;

        public void Finish()
        {
            IsFinishing = true;
            Finished?.Invoke();
        }
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) => Context = this;

        protected abstract MauiApp CreateMauiApp();
        public IServiceProvider Services { get; private set; }
        public IApplication Application { get; private set; }
        internal Android.App.Activity Activity { get; set; }

        // Installs what Android's platform gives MAUI, then builds the app.
        public override void OnCreate()
        {
            IPlatformApplication.Current = this;
            Instalar(typeof(FileSystem), "SetCurrent", new SistemaArchivos());
            Instalar(typeof(Preferences), "SetDefault", new Preferencias());
            Instalar(typeof(Connectivity), "SetCurrent", new Conectividad());
            // Every thread counts as the main thread and actions run at once; on Android, MAUI
            // checks the main looper and posts to it.
            Instalar(typeof(MainThread), "SetCustomImplementation", () => true, (Action<Action>)(a => a()));
            DispatcherProvider.SetCurrent(new Despachador());
            DependencyService.RegisterSingleton<IFontNamedSizeService>(new TamanosFuente());
            var app = CreateMauiApp();
            Services = app.Services;
            Application = Services.GetRequiredService<IApplication>();
            var handler = new ManejadorApp(this);
            handler.SetMauiContext(new MauiContext(Services));
            Application.Handler = handler;
            handler.SetVirtualView(Application);
        }

        static void Instalar(Type tipo, string metodo, params object[] args) =>
            tipo.GetMethod(metodo, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, args);

        class ManejadorApp(MauiApplication plataforma) : ApplicationHandler(Mapper, new CommandMapper<IApplication, ApplicationHandler>(CommandMapper)
        {
            ["Terminate"] = (h, a, o) => ((MauiApplication)h.PlatformView).Activity?.Finish()
        })
        {
            protected override object CreatePlatformElement() => plataforma;
        }

        // Preferences kept in a file of the app data folder, so a setup survives a restart.
        class Preferencias : IPreferences
        {
            static readonly string archivo = Path.Combine(FileSystem.AppDataDirectory, "preferencias.json");
            readonly Dictionary<string, string> valores = File.Exists(archivo) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(archivo)) : new();

            /// <summary>
            /// The sharedName argument is ignored, so all stores share one file; MAUI on Android
            /// keeps each shared name separate.
            /// </summary>
            public bool ContainsKey(string key, string sharedName) { lock (valores) return valores.ContainsKey(key); }
            public void Remove(string key, string sharedName) { lock (valores) { valores.Remove(key); Guardar(); } }
            public void Clear(string sharedName) { lock (valores) { valores.Clear(); Guardar(); } }
            public void Set<T>(string key, T value, string sharedName) { lock (valores) { valores[key] = Convert.ToString(value, CultureInfo.InvariantCulture); Guardar(); } }
            public T Get<T>(string key, T defaultValue, string sharedName)
            {
                lock (valores) return valores.TryGetValue(key, out var v) ? (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
            }
            void Guardar() => File.WriteAllText(archivo, JsonSerializer.Serialize(valores));
        }

        // The app data folder comes from EVBEBEX_DATOS, so that a run or a test can start clean.
        class SistemaArchivos : IFileSystem
        {
            public string AppDataDirectory { get; } = Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("EVBEBEX_DATOS") is { Length: > 0 } d ? d
                : Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "EvbeBex")).FullName;
            public string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "cache")).FullName;
            public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
            public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
        }

        // The kiosk stand-in is always on the network.
        class Conectividad : IConnectivity
        {
            public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.Ethernet];
            public NetworkAccess NetworkAccess => NetworkAccess.Internet;
            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
        }

        // Android's sizes, in sp.
        class TamanosFuente : IFontNamedSizeService
        {
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Caption => 12, NamedSize.Default or NamedSize.Small => 14, NamedSize.Medium => 18,
                NamedSize.Large => 22, NamedSize.Title => 24, NamedSize.Header => 96, _ => 16
            };
        }

        // Everything runs on the calling thread: the stand-in has no UI thread of its own.
        class Despachador : IDispatcherProvider, IDispatcher
        {
            public IDispatcher GetForCurrentThread() => this;
            public bool IsDispatchRequired => false;
            public bool Dispatch(Action action) { action(); return true; }
            public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
            /// <summary>
            /// Throws, where MAUI's Android dispatcher returns a working timer.
            /// </summary>
            public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        // Makes the app's window and shows its first page.
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var plataforma = (MauiApplication)IPlatformApplication.Current;
            plataforma.Activity = this;
            var window = plataforma.Application.CreateWindow(null);
            window.Created();
            window.Activated();
        }
    }
}
