// Stand-in for the kiosk device: it starts MainApplication and MainActivity as Android does,
// shows the current page as text and types each line read as the barcode scanner would.
using Android.Runtime;
using Android.Views;
using CommunityToolkit.Maui.Alerts;
using EvbeBex;

var aplicacion = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
aplicacion.OnCreate();
var actividad = new MainActivity();
actividad.Finished += () =>
{
    Console.WriteLine("(la aplicación terminó)");
    Environment.Exit(0);
};
actividad.PerformCreate(null);
foreach (var i in actividad.Iniciadas)
    Console.WriteLine("(abre " + i.Action + ")");
Mostrar(1000);

while (Console.ReadLine() is string linea)
{
    var partes = linea.Split(' ', 2);
    var resto = partes.Length > 1 ? partes[1] : "";
    switch (partes[0])
    {
        case ":tocar": // :tocar TEXTO [N], el N-ésimo botón con ese texto
            var b = resto.Split(' ');
            Visibles().OfType<Button>().Where(x => x.Text == b[0]).ElementAt(b.Length > 1 ? int.Parse(b[1]) - 1 : 0).SendClicked();
            break;
        case ":llenar": // :llenar TEXTO, en la primera entrada
            Visibles().OfType<Entry>().First().Text = resto;
            break;
        case ":elegir": // :elegir TITULO=ELEMENTO
            var p = resto.Split('=', 2);
            var picker = Visibles().OfType<Picker>().First(x => x.Title == p[0]);
            picker.SelectedIndex = picker.Items.IndexOf(p[1]);
            break;
        case ":esperar": // :esperar SEGUNDOS
            Thread.Sleep(TimeSpan.FromSeconds(double.Parse(resto)));
            break;
        case ":tecla": // :tecla NOMBRE, una tecla de Keycode (Del, F1, Enter...)
            Pulsar(Enum.Parse<Keycode>(resto, true));
            break;
        default:
            foreach (var c in linea.ToUpperInvariant())
                Pulsar(c switch
                {
                    >= '0' and <= '9' => Keycode.Num0 + (c - '0'),
                    >= 'A' and <= 'Z' => Keycode.A + (c - 'A'),
                    ' ' => Keycode.Space,
                    _ => Keycode.Unknown
                });
            Pulsar(Keycode.Enter);
            break;
    }
    Mostrar(300);
}

void Pulsar(Keycode tecla)
{
    actividad.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, tecla));
    actividad.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, tecla));
}

Page Actual() => Application.Current.Windows[0].Page is NavigationPage n ? n.CurrentPage : Application.Current.Windows[0].Page;

IEnumerable<Element> Visibles() => Recorrer(Actual());

// Lo visible, en orden; la lista muestra sus elementos con su plantilla.
IEnumerable<Element> Recorrer(Element e)
{
    if (e is VisualElement { IsVisible: false })
        yield break;
    yield return e;
    if (e is ItemsView { ItemsSource: not null } lista)
        foreach (var item in lista.ItemsSource)
        {
            var vista = (View)lista.ItemTemplate.CreateContent();
            vista.BindingContext = item;
            foreach (var h in Recorrer(vista))
                yield return h;
        }
    foreach (var h in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>())
        foreach (var n in Recorrer(h))
            yield return n;
}

// Shows the page once its work is done: no activity indicator running.
void Mostrar(int espera)
{
    Thread.Sleep(espera);
    for (int i = 0; i < 300 && Visibles().OfType<ActivityIndicator>().Any(a => a.IsRunning); i++)
        Thread.Sleep(100);
    Console.WriteLine("==== " + Actual().GetType().Name + " ====");
    foreach (var e in Visibles())
    {
        var texto = e switch
        {
            Label l => l.Text,
            Entry en => "[entrada: " + (string.IsNullOrEmpty(en.Text) ? "(" + en.Placeholder + ")" : en.Text) + "]",
            Picker pk => "[" + pk.Title + ": " + (pk.SelectedIndex < 0 ? "" : pk.Items[pk.SelectedIndex]) + "] (" + string.Join(" | ", pk.Items) + ")",
            Button bt => "[ " + bt.Text + " ]",
            ActivityIndicator { IsRunning: true } => "(procesando...)",
            Image { Source: FileImageSource f } => "<imagen " + f.File + ">",
            Image { Source: StreamImageSource } => "<imagen>",
            _ => null
        };
        if (!string.IsNullOrEmpty(texto))
            Console.WriteLine(texto);
    }
    while (Toast.Shown.TryDequeue(out var aviso))
        Console.WriteLine("** " + aviso + " **");
}
