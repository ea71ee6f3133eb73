/*
 * Connects to the database named in a MongoDB URL and prints the result of each query variant in
 * turn, awaiting them one after another.
 */
using MongoDB.Driver;
using System;
using System.Threading.Tasks;

internal class Program
{
    static async Task Main(string[] args)
    {
        // Without arguments the local default URL is used, and the database name comes from the
        // URL path.
        var url = new MongoUrl(args.Length > 0 ? args[0] : "mongodb://localhost:27017/sirena");
        // long.Parse throws on a non-numeric second argument; without that argument userId is 0.
        var userId = args.Length > 1 ? long.Parse(args[1]) : 0;
        var operations = new MongoDBOperations(new MongoClient(url).GetDatabase(url.DatabaseName));

        Console.WriteLine("GetFirstSirenaWithResponsiblesByIsArrayCondition: " + await operations.GetFirstSirenaWithResponsiblesByIsArrayCondition());
        Console.WriteLine("GetFirstSirenaWithResponsiblesByNewLong: " + await operations.GetFirstSirenaWithResponsiblesByNewLong());
        Console.WriteLine("GetFirstSirenaWithResponsiblesByIsNotNull: " + await operations.GetFirstSirenaWithResponsiblesByIsNotNull());
        Console.WriteLine("GetByNewLong: " + await operations.GetByNewLong(userId));
        Console.WriteLine("GetByIsArray: " + await operations.GetByIsArray(userId));
        Console.WriteLine("GetByIsNotNull: " + await operations.GetByIsNotNull(userId));
    }
}
