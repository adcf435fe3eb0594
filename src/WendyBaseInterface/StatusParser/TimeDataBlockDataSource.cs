/*
 * Decodes a sampled-data record from a received block into a TimeData object. After the address
 * and malformed checks, it strips the header and reads a 20-byte descriptor at Offset: two floats
 * and three unsigned counts. From frames_number and the sizeFrames code it works out how many
 * sample bytes follow. It checks that those bytes fit in the payload, then copies them into a
 * fixed buffer handed to TimeData.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ByteSerializer;
using WendyBaseInterface;
using BsonParser;
using GenericUIModule.ViewModels;
using DravaRia.AtgCommunication;


namespace WendyBaseInterface.StatusParser
{
    public class TimeDataBlockDataSource : ITimeDataDataSource, IBlockDataSource
    {
        protected static int HeaderLen = ByteSerializer.ByteSerializer.ByteLength(new BlockHeader());
        private BlockDataSource blkDS;

        private BlockAddress _neededBlock;
        public BlockAddress NeededBlock
        {
            get {
                return _neededBlock; 
            }
        }

        public TimeDataBlockDataSource(BlockDataSource blkDS)
        {
            this.blkDS = blkDS;
            if (blkDS != null)
            {
                _neededBlock = new BlockAddress(blkDS.Component, blkDS.Index);
            }
        }

        public DataStateEnum HandleStatusUpdata(out TimeData value, object newState)
        {
            AbstractBlock internBlk = newState as AbstractBlock;
            if (blkDS != null && blkDS.Index == internBlk.Index && blkDS.Component == internBlk.ComponentAddr)
            {
                if (internBlk is MalformedBlock)
                {
                    value = null;
                    return DataStateEnum.Failed;
                }
                byte[] bytes = internBlk.GetBlockBytes().Skip(HeaderLen).ToArray();
                // Only code 0x8B is decoded; other codes at a matching address give UnknownData.
                if (blkDS.ScrDataType == 0x8B)
                {
                    // Descriptor layout from Offset: hydphase at 0, actualframe at 4,
                    // frames_number at 8, time_actu_appel at 12, sizeFrames at 16.
                    if ((blkDS.Offset + 20) > bytes.Length)
                    {
                        value = null;
                        return DataStateEnum.Failed;
                    }
                    float hydphase = BitConverter.ToSingle(bytes, blkDS.Offset);
                    uint actualframe = BitConverter.ToUInt32(bytes, blkDS.Offset + 4);
                    uint frames_number = BitConverter.ToUInt32(bytes, blkDS.Offset + 8);
                    float time_actu_appel = BitConverter.ToSingle(bytes, blkDS.Offset + 12);
                    uint sizeFrames = BitConverter.ToUInt32(bytes, blkDS.Offset + 16);
                    // Samples are copied into a fixed 8192-byte buffer; samples beyond it are
                    // dropped, as TimeData reads no more than 8192 bytes.
                    byte[] frames = new byte[8192];
                    int lenToCopy = 0;
                    // sizeFrames sets the bytes per sample: 1 or 2 give 1, 3 or 4 give 2, 5 or 6
                    // give 4; any other code copies no samples but still succeeds. Example:
                    // frames_number 100 with sizeFrames 3 gives 200 bytes.
                    switch ((int)sizeFrames)
                    {
                        case 1:
                        case 2:
                            lenToCopy = (int)frames_number * 1;
                            break;
                        case 3:
                        case 4:
                            lenToCopy = (int)frames_number * 2;
                            break;
                        case 5:
                        case 6:
                            lenToCopy = (int)frames_number * 4;
                            break;
                        default:
                            break;
                    }
                    // In that example the payload must hold at least Offset + 220 bytes, or the
                    // record fails.
                    if ((blkDS.Offset + 20 + lenToCopy) > bytes.Length)
                    {
                        value = null;
                        return DataStateEnum.Failed;
                    }
                    // Math.Min caps the copy, so 3000 four-byte samples, 12000 bytes, keep only
                    // their first 8192 bytes.
                    Array.Copy(bytes, blkDS.Offset + 20, frames, 0, Math.Min(lenToCopy, frames.Length));

                    value = new TimeData(hydphase, actualframe, frames_number, time_actu_appel, sizeFrames, frames);
                    return DataStateEnum.Success;
                }
            }
            // Another address gives UnknownData with a null value.
            value = null;
            return DataStateEnum.UnknownData;
        }
    }
}
