/*
 * Extends the generic status parser with data sources that read fields out of received blocks.
 * CreateDataSource picks a source class from the type code of a block data-source element.
 * CreateDataSourceBasedStatusElement builds a BlockStatusValueElement when the DS entry yields a
 * block-valued source and leaves every other case to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.WendyProfil;
using GenericUIModule.ViewModels;
using BsonParser;


namespace WendyBaseInterface.StatusParser
{
    public class WendyStatusParser : GenericUIModule.ViewModels.StatusParser
{
        /// <summary>
        /// Returns null for elements that are not block data sources and for unlisted codes, so
        /// callers must handle null.
        /// </summary>
        protected override IDataSource CreateDataSource(BSonElement element)
        {
            BsonBlockDataSourceElement blkDsElement = element as BsonBlockDataSourceElement;
            if (blkDsElement != null)
            {
                switch (blkDsElement.Value.ScrDataType)
                {
                    case 0x01://Double
                    case 0x10://Int 32
                    case 0x12://Int 64
                    case 0x80://UInt 8
                    case 0x81://UInt 16
                    case 0x82://UInt 32
                    case 0x83://UInt 64
                    case 0x84://Int 8
                    case 0x85://Int 16
                    case 0x86://Float
                        return new NummericBlockDataSource(blkDsElement.Value);
                    case 0x08://Boolean
                        return new BooleanBlockDataSource(blkDsElement.Value);
                    case 0x02://Utf8 String
                        return new TextBlockDataSource(blkDsElement.Value);
                    case 0x8B://TimeData
                        return new TimeDataBlockDataSource(blkDsElement.Value);
                    case 0x8C://TimeStruct
                        return new TimeBlockDataSource(blkDsElement.Value);
                    case 0xFF://Block
                        return new BlockBlockDataSource(blkDsElement.Value);


                }

            }
            return null;
        }

        protected override AbstractStatusElement CreateDataSourceBasedStatusElement(string name, ushort? uid, IEnumerable<BSonElement> bsonlist)
        {
            // Only the first child named DS is used; with none, the base implementation runs
            // directly.
            BSonElement ds = bsonlist.FirstOrDefault(x => x.ElementName == "DS");
            if (ds != null)
            {
                IDataSource src = CreateDataSource(ds);
                if (src != null)
                {
                    bool onlyIfActive = GetOnlyIfActive(bsonlist);
                    // Only block-valued sources get a dedicated element here; for numeric,
                    // boolean, text and time sources the object created above is not passed on,
                    // and the base class receives the original arguments.
                    if (src is BlockBlockDataSource)
                    {
                        return new BlockStatusValueElement(name, uid, (BlockBlockDataSource)src, onlyIfActive);
                    }
                }
            }
            return base.CreateDataSourceBasedStatusElement(name, uid, bsonlist);
        }
    }
}
