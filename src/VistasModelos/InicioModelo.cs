/*
 * View model of the verifier's main screen, which swaps between a primary panel with the logos and
 * a secondary panel for the scanned article. CargarAlInicio loads the logos and stores the price
 * currencies in Preferences. ValidarArt queries the scanned code and fills description, prices,
 * stock, colours, image and promotions before switching panels. The << and >> commands move
 * indColor and indPromo through MostrarColor and MostrarPromo, which work on the rows kept from
 * the last successful read.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvbeBex.Modelos;
using EvbeBex.Servicios;

namespace EvbeBex.VistasModelos
{
    public partial class InicioModelo : ObservableObject
    {
        [ObservableProperty] bool verPrimario = true;
        [ObservableProperty] bool verSecundario;
        [ObservableProperty] ImageSource logoImagen1;
        [ObservableProperty] ImageSource logoImagen2;
        [ObservableProperty] string artOriginal;
        [ObservableProperty] string artDesc;
        [ObservableProperty] string artPrecCol1;
        [ObservableProperty] string artPrecCol2;
        [ObservableProperty] bool verPrecC1;
        [ObservableProperty] bool verPrecC2;
        [ObservableProperty] ImageSource imagenAct;
        [ObservableProperty] bool verImg;
        [ObservableProperty] bool enProceso;
        [ObservableProperty] bool verStk;
        [ObservableProperty] string lblStk;
        [ObservableProperty] bool verPromo;
        [ObservableProperty] bool verColores;
        [ObservableProperty] string colorSel;
        [ObservableProperty] ObservableCollection<Generica> listaPromo;
        [ObservableProperty] string lblDesT;

        public IAsyncRelayCommand CargarAlInicioModelo { get; }
        public IRelayCommand Menos_Click { get; }
        public IRelayCommand Mas_Click { get; }
        public IRelayCommand MenosPro_Click { get; }
        public IRelayCommand MasPro_Click { get; }

        // Filas del último artículo leído (una por color y talla), sus colores y sus promociones.
        List<Articulo> articulos = new();
        List<string> colores = new();
        List<Generica> promociones = new();
        int indColor, indPromo;

        /// <summary>
        /// Read from Preferences on each access, so ids saved by setup apply without recreating
        /// this model; each is 0 if never saved.
        /// </summary>
        static int IdEmp => Preferences.Get("IdEmpresa", 0);
        static int IdTienda => Preferences.Get("IdTienda", 0);
        static int IdDep => Preferences.Get("IdDeposito", 0);
        static int IdEquipo => Preferences.Get("IdEquipo", 0);

        public InicioModelo()
        {
            CargarAlInicioModelo = new AsyncRelayCommand(CargarAlInicio);
            Menos_Click = new RelayCommand(() => MostrarColor(indColor - 1));
            Mas_Click = new RelayCommand(() => MostrarColor(indColor + 1));
            MenosPro_Click = new RelayCommand(() => MostrarPromo(indPromo - 1));
            MasPro_Click = new RelayCommand(() => MostrarPromo(indPromo + 1));
        }

        async Task CargarAlInicio()
        {
            var logos = await ApiRest.ConsEmpImagen(IdEmp, IdTienda, IdDep);
            if (logos != null)
            {
                // The first logo fills the first slot and the last logo the second; with a single
                // logo, both slots show it.
                LogoImagen1 = Imagen64(logos.First().Ima);
                LogoImagen2 = Imagen64(logos.Last().Ima);
            }
            // Las monedas de los precios las fija el servidor para este verificador.
            var parametros = await ApiRest.ConsVerificadorParam(IdEmp + ";" + IdTienda + ";" + IdEquipo);
            if (parametros != null)
                Preferences.Set("MonedasPrecios", parametros.FirstOrDefault(p => p.Descripcion == "MonedasPrecios")?.Valor ?? "");
            VerSecundario = false;
            VerPrimario = true;
        }

        public async Task<bool> ValidarArt(string artLeido)
        {
            EnProceso = true;
            try
            {
                var arts = await ApiRest.ConsArtStk(IdEmp + ";" + IdTienda + ";" + IdDep + ";" + artLeido);
                // A null answer returns false and keeps the previous article's data; finally still
                // clears EnProceso.
                if (arts == null)
                    return false;

                articulos = arts.ToList();
                // Description, prices and IdArt are taken from the first row only.
                Articulo art = articulos[0];
                ArtOriginal = artLeido;
                ArtDesc = art.Des;
                VerPrecC1 = !string.IsNullOrEmpty(art.Moneda1);
                // For example, Moneda1 "USD" and Precio1 1234.5 give "USD 1,234.50" in an English
                // culture; the separators follow the current culture.
                ArtPrecCol1 = art.Moneda1 + " " + art.Precio1.ToString("N2");
                VerPrecC2 = !string.IsNullOrEmpty(art.Moneda2);
                ArtPrecCol2 = art.Moneda2 + " " + art.Precio2.ToString("N2");
                // For example, rows with stock 3, 0 and 2 show a total of 5.
                LblStk = "Stock: " + articulos.Sum(a => a.Stk);
                VerStk = true;

                // Empty or missing colours are dropped. With none left, VerColores hides the
                // pager, yet MostrarColor(0) still lists the sizes of rows without a colour.
                colores = articulos.Select(a => a.Color).Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
                VerColores = colores.Count > 0;
                MostrarColor(0);

                var imagenes = await ApiRest.ConsArtImagen(IdEmp, IdTienda, art.IdArt);
                VerImg = imagenes != null;
                ImagenAct = imagenes == null ? null : Imagen64(imagenes.First().Ima);

                // A null answer becomes an empty list, so MostrarPromo(0) shows an empty
                // ListaPromo and VerPromo hides it.
                promociones = (await ApiRest.ConsPromociones(IdEmp + ";" + IdTienda + ";" + art.IdArt))?.ToList() ?? new();
                VerPromo = promociones.Count > 0;
                MostrarPromo(0);

                VerPrimario = false;
                VerSecundario = true;
                return true;
            }
            finally
            {
                EnProceso = false;
            }
        }

        // Color elegido y sus tallas con existencia; << y >> se detienen en los extremos.
        void MostrarColor(int ind)
        {
            // Index 0 is always accepted, even with no colours, so each new article resets the
            // display. Any other index outside 0..Count-1 is ignored; with three colours, >> at
            // index 2 asks for 3 and nothing changes.
            if (ind < 0 || (ind >= colores.Count && ind > 0))
                return;
            indColor = ind;
            ColorSel = colores.ElementAtOrDefault(ind) ?? "";
            // For example, "S: 2  M: 1". Rows without a colour match the empty ColorSel.
            LblDesT = string.Join("  ", articulos.Where(a => (a.Color ?? "") == ColorSel && a.Stk > 0).Select(a => a.Talla + ": " + a.Stk));
        }

        void MostrarPromo(int ind)
        {
            if (ind < 0 || (ind >= promociones.Count && ind > 0))
                return;
            indPromo = ind;
            ListaPromo = new ObservableCollection<Generica>(promociones.Skip(ind).Take(1));
        }

        static ImageSource Imagen64(string ima)
        {
            // The base64 text is decoded each time the image opens a stream, so a malformed string
            // fails then rather than here.
            return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(ima)));
        }
    }
}
