/*
 * Turns a BSON string entry of the form "letter@path" into a data source that later reads the
 * value at that path. The letter picks the kind: N numeric, T text, B boolean, W time data, D
 * date.
 */
using BsonParser;
using GenericUIModule.ViewModels;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace SpeedyConverterModule.StatusParser
{
    public class BsonStatusParser : GenericUIModule.ViewModels.StatusParser
    {
        protected override IDataSource CreateDataSource(BSonElement element)
        {
            if (element is BsonStringElement bsonStringElement)
            {
                // For example "D@x" splits into "D" and "x", which gives a DateTimeBsonDataSource
                // for path "x".
                string[] parts = bsonStringElement.Value.Split('@');
                string typ = parts[0];
                // A string with no '@' yields no data source; anything after a
                // second '@' is dropped.
                if (parts.Length < 2)
                    return null;
                string Path = parts[1];
                // Matching is case-sensitive, so "d@x" gives null.
                switch (typ)
                {
                    case "N":
                        return new NummericBsonDataSource(Path);
                    case "T":
                        return new StringBsonDataSource(Path);
                    case "B":
                        return new BoolBsonDataSource(Path);
                    case "W":
                        // Unlike the others, this source reads time data telegrams rather than a
                        // BSON document.
                        return new SpeedyTimeDataDataSource(Path);
                    case "D":
                        return new DateTimeBsonDataSource(Path);
                }
            }

            // Non-string elements and unknown type letters yield no data source.
            return null;
        }
    }
}
