// Stand-in for the VsServicioRest REST server that EvbeBex calls: each address answers from
// datos.json beside it, filtered by what the client sends. The licence addresses always refuse.
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
var datos = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos.json")))!;
var api = app.MapGroup("/VsServicioRest/Api");

JsonArray Filas(string tabla, Func<JsonNode, bool> filtro) => new(datos[tabla]!.AsArray().Where(filtro!).Select(f => f!.DeepClone()).ToArray());

int Num(JsonNode fila, string campo) => (int)fila[campo]!;

// Sin filas, la fila de error con id -1 y el mensaje, como la espera el cliente.
JsonArray OError(JsonArray filas, string campoId, JsonNode id, string campoMsj, string mensaje) =>
    filas.Count > 0 ? filas : new(new JsonObject { [campoId] = id, [campoMsj] = mensaje });

api.MapGet("Empresa/ConsEmpresa", () => Filas("Empresas", _ => true));
api.MapGet("Deposito/ConsDeposito", () => Filas("Depositos", _ => true));
api.MapGet("Deposito/ConsDepositoEmp", () => Filas("DepEmpresas", _ => true));
api.MapGet("Equipo/ConsEquipo", (string TipoAplicacion) =>
    OError(Filas("Equipos", f => (string)f["TipoAplicacion"]! == TipoAplicacion), "IdEquipo", -1, "Descripcion", "No hay equipos de tipo " + TipoAplicacion));

// Params: empresa;tienda;equipo
foreach (var (ruta, tabla) in new[] { ("Parametro/ConsParametros", "Parametros"), ("Parametro/ConsVerificadorParam", "VerificadorParam") })
    api.MapGet(ruta, (string Params) =>
        OError(Filas(tabla, f => Num(f, "IdEmpresa") == int.Parse(Params.Split(';')[0])), "IdParametro", -1, "Descripcion", "Empresa sin parámetros"));

// Params: empresa;tienda;deposito;codigo;monedas (separadas por coma)
api.MapGet("Stock/ConsStockPrecio", (string Params) =>
{
    var p = Params.Split(';');
    var filas = new JsonArray();
    foreach (var f in datos["Articulos"]!.AsArray().Where(f => Num(f!, "IdEmpresa") == int.Parse(p[0]) && (string)f!["Codigo"]! == p[3]))
    {
        var art = new JsonObject { ["IdArt"] = f!["IdArt"]!.DeepClone(), ["Des"] = f["Des"]!.DeepClone(), ["Color"] = f["Color"]!.DeepClone(),
            ["Talla"] = f["Talla"]!.DeepClone(), ["Stk"] = f["Stock"]![p[2]]?.DeepClone() ?? 0 };
        var monedas = (p.Length > 4 ? p[4] : "").Split(',', StringSplitOptions.RemoveEmptyEntries).Where(m => f["Precios"]![m] != null).Take(2).ToList();
        for (int i = 0; i < monedas.Count; i++)
        {
            art["Moneda" + (i + 1)] = monedas[i];
            art["Precio" + (i + 1)] = f["Precios"]![monedas[i]]!.DeepClone();
        }
        filas.Add(art);
    }
    return OError(filas, "IdArt", "-1", "Des", "Código " + p[3] + " no registrado");
});

api.MapGet("Articulo/ConsArtImagen", (int IdEmp, int IdTie, string IdArt) =>
    Filas("ImagenesArt", f => Num(f, "IdEmpresa") == IdEmp && (string)f["IdArt"]! == IdArt));
api.MapGet("Empresa/ConsEmpDatos", (int IdEmp, int IdTie, int IdDep) => Filas("Logos", f => Num(f, "IdEmpresa") == IdEmp));

// Params: empresa;tienda;artículo; una promoción de tienda 0 vale en todas.
api.MapGet("Promo/ConsPromociones", (string Params) =>
{
    var p = Params.Split(';');
    return Filas("Promociones", f => Num(f, "IdEmpresa") == int.Parse(p[0]) && new[] { 0, int.Parse(p[1]) }.Contains(Num(f, "IdTienda")) && (string)f["IdArt"]! == p[2]);
});

foreach (var ruta in new[] { "Licencia/ActivarLicencia", "Licencia/VerificarLicencia" })
    api.MapGet(ruta, () => new JsonArray(new JsonObject { ["Id"] = "-1", ["Descripcion"] = "Licencia no autorizada para este equipo", ["Contenido"] = "" }));

app.Run();
