using System.Threading.Tasks;

internal class Program
{
    /// <summary>
    /// The entry point is empty and runs no queries.
    /// </summary>
    static async Task Main(string[] args)
    {

    }
}
