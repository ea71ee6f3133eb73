/*
 * Keeps the database given to the constructor in a read-only field.
 */
using MongoDB.Driver;

public partial class MongoDBOperations
{
    private readonly IMongoDatabase _mongoDb;

    public MongoDBOperations(IMongoDatabase mongoDb)
    {
        _mongoDb = mongoDb;
    }
}
