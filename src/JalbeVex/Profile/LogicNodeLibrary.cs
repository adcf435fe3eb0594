/*
 * Builds the toolbox of logic nodes as six groups of library items and, for a given configuration
 * block, marks which items can still be placed. CreateLibraryList creates new groups from the
 * private builder methods: gate and timer-gate items in two groups, and leaf items for inputs,
 * markers, outputs and special functions in the others. LibraryListUpdate walks the blocks
 * reachable from the configuration and checks whether any gate ID and any timer number are still
 * unused. It then writes NodeAvailable on every item, using IsAssignableToGenericType to tell gate
 * items from the rest. Since the update rewrites every item's flag, it can be rerun on the same
 * list as often as needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalbeVex.Blocks;

namespace JalbeVex.Profile
{
    /// <summary>
    /// Has only static members and no fields, so each result depends only on the arguments passed
    /// in.
    /// </summary>
    public class LogicNodeLibrary
    {
        // Traversiert durch alle Knoten und blendet die nicht verwendbaren Knoten aus
        public static void LibraryListUpdate(IEnumerable<LogicNodeLibraryGroup> list, ConfigBlock g)
        {            
            // Collects the gates found under g. Both availability checks below work on this one
            // collection, so a gate that TraversBlocks does not return does not count as using an
            // ID or a timer.
            var gates = global::JalbeVex.Blocks.GateFactory.TraversBlocks(g);

            // Both flags start false and are only ever set to true, so an ID range or timer range
            // with no free value leaves the matching items disabled.
            bool gateIdAvailable = false;
            bool timerAvailable = false;

            // verfügbarkeit Gatter-IDs
            for (ushort i = IdRanges.GATE_RANGE_MIN; i <= IdRanges.GATE_RANGE_MAX; i++)
            {
                // An ID counts as free when no gate carries it. The loop does not stop at the
                // first free ID, so its cost is the range size times the gate count. Example: with
                // a range of 600 to 602 and gates using 600 and 601, the test fails for 600 and
                // 601 and sets the flag at 602.
                if (!gates.Any(x => x.ID == i))
                {
                    gateIdAvailable = true;
                }
            }

            // verfügbarkeit Timer
            if (gateIdAvailable)
            {
                // OfType keeps gates of type AbstractTimerGate and any subclass. Other gates are
                // left out and never occupy a timer number.
                var timerGates = gates.OfType<AbstractTimerGate>();
                for (ushort i = IdRanges.TIMER_RANGE_MIN; i <= IdRanges.TIMER_RANGE_MAX; i++)
                {
                    // TargetTimer is cast to ushort so it can be compared with the loop counter. A
                    // timer number is free when no timer gate targets it, and one free number is
                    // enough to set the flag.
                    if (!timerGates.Any(x => (ushort)x.TargetTimer == i))
                    {
                        timerAvailable = true;
                    }
                }
            }

            // Abhängig von der Verfügbarkeit die GUI Widgets filtern
            foreach (var group in list)
            {
                // On every call each item gets NodeAvailable written in exactly one of the
                // branches below, so a flag from an earlier call never survives.
                foreach (var item in group.Items)
                {                    
                    // This tests the runtime type against the open generic definition. Any closed
                    // AbstractGateLibraryItem<T>, or a subclass of one, lands here whatever T is.
                    if (IsAssignableToGenericType(item.GetType(), typeof(AbstractGateLibraryItem<>)))
                    {
                        item.NodeAvailable = gateIdAvailable ;

                        // This check is nested inside the gate branch, so it only reaches items
                        // that also match AbstractGateLibraryItem<>. For those items it runs after
                        // the gate ID assignment and overwrites it. Timer entries therefore end up
                        // with the timer flag, and the timer flag can only be true when the gate
                        // ID flag is true.
                        if (IsAssignableToGenericType(item.GetType(), typeof(AbstractTimerGateLibraryItem<>)))
                        {
                            item.NodeAvailable = timerAvailable;
                        }
                    }
                    else
                    {
                        // Items that are not gate items, such as all the LogicLeafLibraryItem
                        // entries built below, are always enabled.
                        item.NodeAvailable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether givenType is, implements or derives from a constructed form of the open
        /// generic genericType. genericType must be an open definition such as
        /// typeof(AbstractGateLibraryItem&lt;&gt;). A closed type never matches, because
        /// GetGenericTypeDefinition returns the open definition.
        /// </summary>
        private static bool IsAssignableToGenericType(Type givenType, Type genericType)
        {
            // GetInterfaces also returns interfaces inherited from base types, so a generic
            // interface declared further up the chain is caught here as well.
            foreach (Type it in givenType.GetInterfaces())
            {
                if (it.IsGenericType && it.GetGenericTypeDefinition() == genericType)
                    return true;
            }

            // Matches when the type itself is a constructed form of the definition. Example:
            // AbstractTimerGateLibraryItem<TimerImpulseGate> checked against
            // AbstractTimerGateLibraryItem<> returns true at this step.
            if (givenType.IsGenericType && givenType.GetGenericTypeDefinition() == genericType)
                return true;

            Type baseType = givenType.BaseType;
            // The chain ends at object, whose BaseType is null, and interfaces also have a null
            // BaseType. The recursion therefore always ends, returning false if nothing matched.
            if (baseType == null) return false;

            // Moves one level up the chain, so a non-generic subclass of a constructed generic
            // base still matches through its base.
            return IsAssignableToGenericType(baseType, genericType);
        }

        /// <summary>
        /// Erzeugt die Toolbox Liste der GUI
        /// </summary>
        public static IEnumerable<LogicNodeLibraryGroup> CreateLibraryList()
        {
            // Creates a new list with new items on each call. Because LibraryListUpdate changes
            // the items in place, separate calls give independent sets. The groups are held in
            // this order, which differs from the order the builder methods are declared in.
            return new List<LogicNodeLibraryGroup>()
            {              
                StdGates(),
                DigitalIns(),
                Merker(),                
                TimerGates(),
                DigitalOuts(),
                SpecialFunctions()                
            };
        }

        /// <summary>
        /// Erzeugt die Toolbox liste der Standardgatter
        /// </summary>
        private static LogicNodeLibraryGroup StdGates()
        {
            // Every gate item here is an AbstractGateLibraryItem<>, so LibraryListUpdate disables
            // all of these entries together once no gate ID in 600 to 855 is free.
            List<LogicNodeLibraryItem> items = new List<LogicNodeLibraryItem>();

            // Each gate entry is built with null as its constructor argument, and only the type
            // argument differs between these entries.
            items.Add(new AbstractGateLibraryItem<AndBlock>(null));
            items.Add(new AbstractGateLibraryItem<OrGate>(null));
            items.Add(new AbstractGateLibraryItem<XorGate>(null));
            items.Add(new AbstractGateLibraryItem<RSGate>(null));
            items.Add(new AbstractGateLibraryItem<SRGate>(null));
            items.Add(new AbstractGateLibraryItem<NegGate>(null));
            items.Add(new AbstractGateLibraryItem<PosGate>(null));
            items.Add(new AbstractGateLibraryItem<MooNGate>(null));
            
            // The label string is passed to the group unchanged. Each other builder follows the
            // same pattern with its own key starting with lbl.
            return new LogicNodeLibraryGroup(
            "lblStdGate", items);
           
        }

        /// <summary>
        /// Erzeugt die Toolbox liste der Digitalen Eingänge
        /// </summary>
        private static LogicNodeLibraryGroup DigitalIns()
        {
            // Sixty-six input entries, D1 to D66, all of them LogicLeafLibraryItem. They take the
            // else branch in LibraryListUpdate and are never disabled.
            List<LogicNodeLibraryItem> items = new List<LogicNodeLibraryItem>();

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D1));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D2));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D3));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D4));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D5));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D6));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D7));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D8));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D9));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D10));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D11));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D12));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D13));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D14));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D15));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D16));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D17));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D18));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D19));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D20));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D21));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D22));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D23));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D24));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D25));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D26));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D27));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D28));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D29));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D30));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D31));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D32));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D33));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D34));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D35));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D36));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D37));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D38));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D39));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D40));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D41));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D42));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D43));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D44));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D45));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D46));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D47));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D48));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D49));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D50));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D51));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D52));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D53));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D54));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D55));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D56));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D57));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D58));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D59));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D60));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D61));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D62));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D63));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D64));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D65));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.D66));

            // The group keeps the entries in insertion order, D1 first and D66 last.
            return new LogicNodeLibraryGroup(
            "lblDigitalInputs", items);
        }

        /// <summary>
        /// Erzeugt die Toolbox liste der Digitalen Ausgänge
        /// </summary>
        private static LogicNodeLibraryGroup DigitalOuts()
        {
            // Sixteen output entries, O1 to O16. The outputs are also members of DigitalInputEnum,
            // so in this file one enum covers inputs, outputs, markers and special functions.
            List<LogicNodeLibraryItem> items = new List<LogicNodeLibraryItem>();

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O1));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O2));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O3));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O4));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O5));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O6));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O7));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O8));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O9));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O10));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O11));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O12));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O13));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O14));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O15));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.O16));

            // Fifth of the six groups in CreateLibraryList. The key is passed exactly as spelled
            // here.
            return new LogicNodeLibraryGroup(
            "lblDigitalOutpus", items);
        }

        /// <summary>
        /// Eleven entries: Low, followed by SF1 to SF10. All are leaf items, so LibraryListUpdate
        /// always leaves them enabled.
        /// </summary>
        private static LogicNodeLibraryGroup SpecialFunctions()
        {
            List<LogicNodeLibraryItem> items = new List<LogicNodeLibraryItem>();

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.Low));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF1));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF2));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF3));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF4));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF5));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF6));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF7));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF8));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF9));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.SF10));      

            return new LogicNodeLibraryGroup(
            "lblSpecialfunctionsmarkers", items);
        }


        /// <summary>
        /// Erzeugt die Toolbox liste der Merker
        /// </summary>
        private static LogicNodeLibraryGroup Merker()
        {
            // Sixty-four marker entries, M1 to M64. All are leaf items and stay enabled no matter
            // how many gate IDs or timers are in use.
            List<LogicNodeLibraryItem> items = new List<LogicNodeLibraryItem>();

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M1));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M2));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M3));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M4));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M5));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M6));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M7));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M8));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M9));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M10));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M11));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M12));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M13));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M14));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M15));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M16));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M17));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M18));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M19));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M20));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M21));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M22));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M23));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M24));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M25));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M26));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M27));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M28));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M29));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M30));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M31));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M32));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M33));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M34));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M35));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M36));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M37));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M38));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M39));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M40));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M41));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M42));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M43));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M44));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M45));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M46));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M47));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M48));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M49));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M50));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M51));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M52));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M53));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M54));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M55));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M56));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M57));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M58));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M59));

            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M60));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M61));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M62));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M63));
            items.Add(new LogicLeafLibraryItem(DigitalInputEnum.M64));


            // Third group in CreateLibraryList, placed between the digital inputs and the timer
            // gates.
            return new LogicNodeLibraryGroup(
            "lblMerker", items);
        }

        /// <summary>
        /// Erzeugt die Toolbox liste der Timergatter
        /// </summary>
        private static LogicNodeLibraryGroup TimerGates()
        {
            // Four timer gate entries, each built with null like the standard gates. Unlike those,
            // their availability also depends on finding a free timer number, not only a free gate
            // ID.
            List<LogicNodeLibraryItem> items = new List<LogicNodeLibraryItem>();

            items.Add(new AbstractTimerGateLibraryItem<TimerSwitchOffDelayGate>(null));
            items.Add(new AbstractTimerGateLibraryItem<TimerSwitchOnDelayGate>(null));
            items.Add(new AbstractTimerGateLibraryItem<TimerImpulseGate>(null));
            items.Add(new AbstractTimerGateLibraryItem<TimerEnlargeImpulseGate>(null));

            // Fourth of the six groups in CreateLibraryList, placed between the markers and the
            // digital outputs.
            return new LogicNodeLibraryGroup(
            "lblTimer", items);
        }


    }
}
