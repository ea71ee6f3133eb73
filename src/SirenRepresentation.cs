/*
 * Maps one siren document, storing the owner id and the listener and responsible id arrays as
 * 64-bit integers.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

public class SirenRepresentation
{
    [BsonId]
    public ObjectId Id { get; set; } 

    [BsonElement("ownerid")]
    [BsonRepresentation(BsonType.Int64)]
    public long OwnerId { get; set; }

    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("listener")]
    public long[] Listener { get; set; }

    [BsonRepresentation(BsonType.Int64)]
    [BsonElement("responsible")]
    public long[] Responsible { get; set; }
    public override string ToString()
    {
        // Null arrays print as empty, so null and empty fields look alike in the output.
        return Id + " test " + OwnerId + " " +  string.Join(",", Listener ?? new long[0]) + " " + string.Join(",", Responsible ?? new long[0]) ;
    }
}
