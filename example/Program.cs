/// <summary>
/// Prints what FirmarXAdescr returns for the first six command-line arguments.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        System.Console.WriteLine(new FirmadoXadescr.FirmaXMLcr().FirmarXAdescr(args[0], args[1], args[2], args[3], args[4], args[5]));
    }
}
