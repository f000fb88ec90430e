/*
 * Builds the MAUI app with the Community Toolkit, two OpenSans fonts under aliases, and the view
 * models registered by RegistrarViewModels.
 */
using EvbeBex.VistasModelos;
using CommunityToolkit.Maui;

namespace EvbeBex;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();

        builder.UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .RegistrarViewModels()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });

        return builder.Build();

    }

    public static MauiAppBuilder RegistrarViewModels(this MauiAppBuilder mauiAppBuilder)
    {
        // Singletons, so every resolve shares one instance for the app's lifetime.
        mauiAppBuilder.Services.AddSingleton<ConfiguracionModelo>();


        mauiAppBuilder.Services.AddSingleton<InicioModelo>();

        // Returns the same builder so the call can be chained.
        return mauiAppBuilder;
    }
}
