/*
 * Turns a BobRelayStatusData snapshot into a JSON text with two objects, blockOutputs and
 * timerInputs. Each status bit becomes one "id" : 0 or 1 entry, and each section starts its IDs at
 * its own base: digital inputs at 1, markers at 100, reset outputs at 200, timer states at 300,
 * status flags at 400, bus inputs at 500 and logic block outputs at 600. The timerInputs object
 * holds the 32 timer byte values as numbers under IDs 300 to 331. GetEntryText appends a trailing
 * ", " to every entry, and only the last entry of each object is trimmed. A null snapshot gives
 * null.
 */
using System;
using PelraVia.GeneratedCode;

namespace TalraRa
{
    /// <summary>
    /// The motive for this code is simply to provide all the issued
    /// block states in JSON format to import the data into the development
    /// tool.
    /// </summary>
    internal static class RelayCardDeviceStatusBlockHelper
    {
        public static String GetLogicStatusJson(BobRelayStatusData brsd)
        {
            if (brsd == null) return null;

            var blockJson = GetBlockOutputsStateText(brsd);
            var timerJson = GetTimerInputsStateText(brsd);

            // Joins the two members into one object, giving the shape { "blockOutputs": {...},
            // "timerInputs" : {...}}.
            return $"{{ {blockJson}, {timerJson}}}";
        }

        static String GetBlockOutputsStateText(BobRelayStatusData brsd)
        {
            // The base ID of the current section. Each section sets it for the next one.
            int startOffset = 1;
            var startJson = String.Empty;

            // digital inputs
            {
                // There are 8 full rows of 8 plus 2 entries in the last row, giving 66 inputs with
                // IDs 1 to 66. For example, row 8, col 1 gives 8 * 8 + 1 + 1 = 66.
                for (int row = 0; row < 9; ++row)
                {
                    for (int col = 0; col < 8; ++col)
                    {
                        // the last row has only 2 inputs, skip the rest
                        if (row == 8 && col >= 2) break;

                        // 0 or 1
                        var masked = 1 << col;
                        // Tests bit col of byte row. For example, _di_state[0] = 5 (binary 101)
                        // marks IDs 1 and 3 as 1 and ID 2 as 0.
                        bool maskedValue = ((brsd._di_state[row] & masked) > 0);

                        // unique id to match blocks
                        var id = row * 8 + col + startOffset;

                        var textArg = maskedValue ? "1" : "0";
                        startJson += GetEntryText(id, textArg);
                    }
                }

                startOffset = 100;
            }

            // markers
            {
                // 64 marker bits, with IDs 100 to 163.
                for (int row = 0; row < 8; ++row)
                {
                    for (int col = 0; col < 8; ++col)
                    {
                        var masked = 1 << col;
                        bool maskedValue = ((brsd._marker[row] & masked) > 0);
                        var id = row * 8 + col + startOffset;

                        var textArg = maskedValue ? "1" : "0";
                        startJson += GetEntryText(id, textArg);
                    }
                }

                startOffset = 200;
            }

            // reset outputs
            {
                // 16 reset output bits, with IDs 200 to 215.
                for (int row = 0; row < 2; ++row)
                {
                    for (int col = 0; col < 8; ++col)
                    {
                        var masked = 1 << col;
                        bool maskedValue = ((brsd._ro_state[row] & masked) > 0);
                        var id = row * 8 + col + startOffset;

                        var textArg = maskedValue ? "1" : "0";
                        startJson += GetEntryText(id, textArg);
                    }
                }

                startOffset = 300;
            }

            // timers
            {
                // 32 timer state bits, with IDs 300 to 331. They share these IDs with the timer
                // values, but the values go into the separate timerInputs object.
                for (int row = 0; row < 4; ++row)
                {
                    for (int col = 0; col < 8; ++col)
                    {
                        var masked = 1 << col;
                        bool maskedValue = ((brsd._timer_state[row] & masked) > 0);
                        var id = row * 8 + col + startOffset;

                        var textArg = maskedValue ? "1" : "0";
                        startJson += GetEntryText(id, textArg);
                    }
                }

                startOffset = 400;
            }

            // status flags
            int row0 = 0, id0 = 0;
            {
                // Only _sf_state[0] is read, giving IDs 400 to 407. The loop leaves row0 at 8,
                // which the two fixed entries after it rely on.
                for (row0 = 0; row0 < 8; ++row0)
                {
                    var masked = 1 << row0;
                    bool maskedValue = ((brsd._sf_state[0] & masked) > 0);

                    id0 = row0 + startOffset;
                    var textArg = maskedValue ? "1" : "0";
                    startJson += GetEntryText(id0, textArg);
                }

                // comm_loss
                id0 = row0 + startOffset;
                // Fixed entries follow the flag bits: ID 408 is always 0, and after the increment
                // ID 409 is always 1.
                startJson += GetEntryText(id0, "0");
                ++row0;

                // is_set
                id0 = row0 + startOffset;
                startJson += GetEntryText(id0, "1");
            }


            // bus in
            {
                startOffset = 500;

                // bus inputs are bit masks, 2x8 = 16 bits
                for (int row = 0; row < 2; ++row)
                {
                    for (int col = 0; col < 8; ++col)
                    {
                        // 0 or 1
                        var masked = 1 << col;
                        // 16 bus input bits, with IDs 500 to 515.
                        bool maskedValue = ((brsd._bi_state[row] & masked) > 0);

                        // unique id to match blocks
                        var id = row * 8 + col + startOffset;

                        var textArg = maskedValue ? "1" : "0";
                        startJson += GetEntryText(id, textArg);
                    }
                }
            }

            // outputs of logic, comparator, function generator, alarm module
            {
                startOffset = 600;

                // logic blok state are bit masks, 32 x 8 = 256 bits
                for (int row = 0; row < 32; ++row)
                {
                    for (int col = 0; col < 8; ++col)
                    {
                        // 0 or 1
                        var masked = 1 << col;
                        // 32 bytes of 8 bits give 256 outputs, with IDs 600 to 855 (31 * 8 + 7 +
                        // 600 = 855).
                        bool maskedValue = ((brsd._logic_block_state[row] & masked) > 0);

                        // unique id to match blocks
                        var id = row * 8 + col + startOffset;

                        var textArg = maskedValue ? "1" : "0";
                        startJson += GetEntryText(id, textArg);
                    }
                }

                // remove last ', '
                startJson = startJson.Substring(0, startJson.Length - 2);
            }

            // Every section appends to the same string, so the single trim above removes the last
            // ", " of the whole object before it is wrapped in braces.
            return $"\"blockOutputs\": {{{startJson}}}";
        }

        static String GetTimerInputsStateText(BobRelayStatusData brsd)
        {
            var startJson = String.Empty;

            var startOffset = 300;
            // timer inputs state (value 0 .. 255) 
            // timers are represented as byte, 4x8 = 32 bits
            {
                for (int row = 0; row < 32; ++row)
                {
                    // same as bit mask

                    // 0 or 1 .. 255
                    var byteValue = brsd._timer_values[row];
                    // The raw byte is written as a number. For example, a value of 200 becomes
                    // "200" under ID 300 + row.
                    var textArg = byteValue.ToString();

                    // unique id to match blocks
                    var id = row + startOffset;
                    startJson += GetEntryText(id, textArg);
                }

                // remove last ', '
                startJson = startJson.Substring(0, startJson.Length - 2);
            }

            return $"\"timerInputs\" : {{{startJson}}}";
        }

        static String GetEntryText(int id, String state)
        {
            // For example, id 5 with state "1" gives "5" : 1, followed by ", ". Callers trim the
            // trailing separator after the last entry.
            return $"\"{id.ToString()}\" : {state}, ";
        }
    }
}
