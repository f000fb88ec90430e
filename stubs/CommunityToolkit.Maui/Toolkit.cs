// Stand-in for CommunityToolkit.Maui, which is not served here: only what EvbeBex calls.
// A toast is kept in Toast.Shown for the stand-in device's screen to show.
using System.Collections.Concurrent;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
        public static readonly ConcurrentQueue<string> Shown = new();

        public string Text { get; init; }

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) => new() { Text = message };

        public Task Show(CancellationToken token = default)
        {
            Shown.Enqueue(Text);
            return Task.CompletedTask;
        }
    }
}
