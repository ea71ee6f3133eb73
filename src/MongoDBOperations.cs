/*
 * Compares three ways of finding siren documents whose responsible (or listener) arrays hold
 * values, each run against the SirenaRepresentation collection through the shared _mongoDb
 * database. The IsArray variants require a non-null array with at least one element, the NewLong
 * variants require a non-null field with some element greater than zero, and the IsNotNull
 * variants exclude only null or missing fields, so empty arrays still match. Each GetBy method
 * runs three separate queries in sequence and packs the result counts into a UserStatistics.
 */
using MongoDB.Driver;
using MongoDB.Bson;
using System;
using System.Threading.Tasks;

public partial class MongoDBOperations
{
    public async Task<SirenRepresentation> GetFirstSirenaWithResponsiblesByIsArrayCondition()
    {
        var collection = _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation");
        // Not(Eq null) drops documents where the field is null or absent; SizeGt(0) then excludes
        // empty arrays.
        var filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Responsible, null))
                                                        & Builders<SirenRepresentation>.Filter.SizeGt(x => x.Responsible, 0);
        // Limit(1) asks the server for a single document; FirstOrDefaultAsync yields null when
        // nothing matches.
        return await collection.Find(filter).Limit(1).FirstOrDefaultAsync();
    }

    public async Task<SirenRepresentation> GetFirstSirenaWithResponsiblesByNewLong()
    {

        var filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Responsible, null))
                                                        & new BsonDocument("responsible", new BsonDocument("$gt", 0));
        return await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
              .Find(filter).FirstOrDefaultAsync();
    }

    public async Task<SirenRepresentation> GetFirstSirenaWithResponsiblesByIsNotNull()
    {
        // Empty arrays pass this filter, so the returned document may have no responsibles.
        var filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Responsible, null));
        return await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
              .Find(filter).FirstOrDefaultAsync();
    }

    public async Task<UserStatistics> GetByNewLong(long userId)
    {
        // Only this first query is restricted to userId; the listener and responsible queries
        // below count matches across the whole collection.
        var filter = Builders<SirenRepresentation>.Filter.Eq(x => x.OwnerId, userId);
        // Whole documents are loaded with ToListAsync, and only their Count is used.
        var search = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
                                .Find(filter)
                                .ToListAsync();

        // Reuses the filter variable with the same any-element-greater-than-zero rule as
        // GetFirstSirenaWithResponsiblesByNewLong.
        filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Listener, null))
                                        & new BsonDocument("listener", new BsonDocument("$gt", 0));

        var search2 = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
             .Find(filter)
             .ToListAsync();

        filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Responsible, null))
                               & new BsonDocument("responsible", new BsonDocument("$gt", 0));

        var search3 = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
             .Find(filter)
             .ToListAsync();

        return new UserStatistics
        {
            SirenasCount = search.Count,
            Subscriptions = search2.Count,
            Responsible = search3.Count
        };
    }

    public async Task<UserStatistics> GetByIsArray(long userId)
    {
        var filter = Builders<SirenRepresentation>.Filter.Eq(x => x.OwnerId, userId);
        var search = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
                                .Find(filter)
                                .ToListAsync();

        // Counts documents whose listener array is non-null and non-empty, whatever its element
        // values.
        filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Listener, null))
                                        & Builders<SirenRepresentation>.Filter.SizeGt(x => x.Listener, 0);

        var search2 = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
             .Find(filter)
             .ToListAsync();

        filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Responsible, null))
                                & Builders<SirenRepresentation>.Filter.SizeGt(x => x.Responsible, 0);

        var search3 = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
             .Find(filter)
             .ToListAsync();

        return new UserStatistics
        {
            SirenasCount = search.Count,
            Subscriptions = search2.Count,
            Responsible = search3.Count
        };
    }

    public async Task<UserStatistics> GetByIsNotNull(long userId)
    {
        var filter = Builders<SirenRepresentation>.Filter.Eq(x => x.OwnerId, userId);
        var search = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
                                .Find(filter)
                                .ToListAsync();

        // Counts every document with a non-null listener, including those with an empty array, so
        // this is never below the GetByIsArray figure.
        filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Listener, null));

        var search2 = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
             .Find(filter)
             .ToListAsync();

        filter = Builders<SirenRepresentation>.Filter.Not(Builders<SirenRepresentation>.Filter.Eq(x => x.Responsible, null));

        var search3 = await _mongoDb.GetCollection<SirenRepresentation>("SirenaRepresentation")
             .Find(filter)
             .ToListAsync();

        return new UserStatistics
        {
            SirenasCount = search.Count,
            Subscriptions = search2.Count,
            Responsible = search3.Count
        };
    }
}
