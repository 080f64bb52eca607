/*
 * Integer lists keyed by an integer, loaded from JSON. Only suppileds is serialized; Supplieds is
 * an ignored read-only view that returns the same list object, so changes made through it change
 * the table.
 */
using System.Collections.Generic;

public class SuppliedTables : JsonTable_DataPaths<Dictionary<int, SuppliedTables>>
{
    public List<int> suppileds = new List<int>();
    [Newtonsoft.Json.JsonIgnore]
    public List<int> Supplieds
    {
        get { return suppileds; }
    }

    public override void CreateJsonFile(string path)
    {
        var table = new Dictionary<int, SuppliedTables>();

        var supplied = new SuppliedTables();
        // The sample entry under key 0 holds 1, 1, 1, 2, 2, 2, 3, 3, 3.
        supplied.suppileds.Add(1);
        supplied.suppileds.Add(1);
        supplied.suppileds.Add(1);

        supplied.suppileds.Add(2);
        supplied.suppileds.Add(2);
        supplied.suppileds.Add(2);

        supplied.suppileds.Add(3);
        supplied.suppileds.Add(3);
        supplied.suppileds.Add(3);

        table.Add(0, supplied);

        JsonTable<Dictionary<int, SuppliedTables>>.SaveStreamPath(table, path);
    }
}
