/*
 * Checks MongoDBOperations against a server by seeding fresh databases with the five sample
 * records and asserting on what each query returns. Seed gives every call its own randomly named
 * database and fills its SirenaRepresentation collection, over which a new MongoDBOperations is
 * built. The last test runs the program's entry point on such a database and compares its whole
 * console output.
 */
using MongoDB.Driver;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Runs against the MongoDB stand-in of stubs/ (or any server) at localhost:27017, each test in a
/// database of its own.
/// </summary>
public class MongoDBOperationsTests
{
    const string Server = "mongodb://localhost:27017/";
    static readonly MongoClient Client = new MongoClient(Server);

    static readonly SirenRepresentation NullArrays = new SirenRepresentation { OwnerId = 5 };
    static readonly SirenRepresentation EmptyArrays = new SirenRepresentation { OwnerId = 5, Listener = new long[0], Responsible = new long[0] };
    static readonly SirenRepresentation NotPositive = new SirenRepresentation { OwnerId = 7, Listener = new long[] { 0 }, Responsible = new long[] { -1, 0 } };
    static readonly SirenRepresentation Positive = new SirenRepresentation { OwnerId = 5, Listener = new long[] { 3 }, Responsible = new long[] { 4 } };
    static readonly SirenRepresentation ListenerOnly = new SirenRepresentation { OwnerId = 7, Listener = new long[] { 2 } };
    /// <summary>
    /// Owner 5 has three of these records and owner 7 has two, which matches the leading 3 of each
    /// expected statistics string.
    /// </summary>
    static readonly SirenRepresentation[] Records = { NullArrays, EmptyArrays, NotPositive, Positive, ListenerOnly };

    static async Task<IMongoDatabase> Seed(params SirenRepresentation[] records)
    {
        // A fresh GUID in the name, formatted without hyphens, keeps tests from seeing each
        // other's records.
        var database = Client.GetDatabase("test" + Guid.NewGuid().ToString("N"));
        await database.GetCollection<SirenRepresentation>("SirenaRepresentation").InsertManyAsync(records);
        return database;
    }

    [Fact]
    public async Task EachFirstSirenaQueryReturnsTheFirstRecordOfItsFilterOrNull()
    {
        var operations = new MongoDBOperations(await Seed(Records));
        // Records are inserted in array order, so each expected id is the earliest record of
        // Records that the query should accept.
        Assert.Equal(NotPositive.Id, (await operations.GetFirstSirenaWithResponsiblesByIsArrayCondition()).Id);
        Assert.Equal(Positive.Id, (await operations.GetFirstSirenaWithResponsiblesByNewLong()).Id);
        Assert.Equal(EmptyArrays.Id, (await operations.GetFirstSirenaWithResponsiblesByIsNotNull()).Id);

        // With only NullArrays stored, each first-record query is expected to find nothing and
        // return null.
        var none = new MongoDBOperations(await Seed(NullArrays));
        Assert.Null(await none.GetFirstSirenaWithResponsiblesByIsArrayCondition());
        Assert.Null(await none.GetFirstSirenaWithResponsiblesByNewLong());
        Assert.Null(await none.GetFirstSirenaWithResponsiblesByIsNotNull());
    }

    [Fact]
    public async Task EachStatisticsQueryCountsTheUsersRecordsAndAllListsByItsFilter()
    {
        var operations = new MongoDBOperations(await Seed(Records));
        Assert.Equal("3 2 1", (await operations.GetByNewLong(5)).ToString());
        Assert.Equal("3 3 2", (await operations.GetByIsArray(5)).ToString());
        Assert.Equal("3 4 3", (await operations.GetByIsNotNull(5)).ToString());
    }

    [Fact]
    public async Task MainPrintsEachQueryResultForTheDatabaseAndUserItIsGiven()
    {
        var database = await Seed(Records);
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            // The entry point takes one string array, so it is wrapped in an object array; it
            // holds the connection string ending in the seeded database name, and user id 5.
            typeof(MongoDBOperations).Assembly.EntryPoint.Invoke(null, new object[] { new[] { Server + database.DatabaseNamespace.DatabaseName, "5" } });
        }
        finally
        {
            // Restoring Console.Out in finally keeps a failing run from sending later output into
            // the StringWriter.
            Console.SetOut(console);
        }

        var expected = new StringWriter();
        expected.WriteLine("GetFirstSirenaWithResponsiblesByIsArrayCondition: " + NotPositive.Id + " test 7 0 -1,0");
        expected.WriteLine("GetFirstSirenaWithResponsiblesByNewLong: " + Positive);
        expected.WriteLine("GetFirstSirenaWithResponsiblesByIsNotNull: " + EmptyArrays);
        expected.WriteLine("GetByNewLong: 3 2 1");
        expected.WriteLine("GetByIsArray: 3 3 2");
        expected.WriteLine("GetByIsNotNull: 3 4 3");
        // The whole captured text must match, so an extra or reordered line fails the test.
        Assert.Equal(expected.ToString(), output.ToString());
    }
}
