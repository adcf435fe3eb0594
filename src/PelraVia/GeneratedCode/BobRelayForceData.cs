/*
 * Maps a fixed bit-packed record onto one object with two faces: public byte fields that
 * ByteSerializer reads and writes through their IncludeInStream bit widths, and bool properties
 * that a WPF view can bind to. Data that comes from the stream lands in the fields, and a view
 * sees it through the property getters. A value set from the view goes through a setter into the
 * same field and leaves with the next serialization. Setters raise change notification but direct
 * field writes do not, so a view will not show deserialized values until PropertyChanged is raised
 * for them.
 */
using ByteSerializer;
using CommonDAVFramework.Helper;
using CommonUIInterface;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelraVia.GeneratedCode {
/// <summary>
/// Holds 272 one-bit flags for the byte stream: a state flag and a force flag for each of 66
/// digital inputs, 16 relay outputs and 48 bus inputs. If the serializer packs IncludeInStream
/// fields in declaration order with no alignment of its own, the state half takes bits 0 to 135 (17
/// bytes) and the force half repeats that layout at bits 136 to 271, 34 bytes in all. Each flag is
/// a public byte field for the serializer plus a bool property for binding. Only the fields carry
/// IncludeInStream, so the properties add nothing to the stream. The Description values on the
/// properties are label keys, not display text, and the attribute here names the PelraVia
/// group they are localized under.
/// </summary>
[CommonDAVFramework.Attributes.I18NAttribute("PelraVia")]
public class BobRelayForceData:BindableBase, ByteSerializable{
/// <summary>
/// First bit of the record. Under the packing the summary assumes, _di_state_k takes stream bit
/// k-1, so this field is bit 0 of byte 0. The field is a whole byte in memory but one bit on the
/// wire, so only 0 or 1 can survive a round trip. For that reason the Di_State_1 setter stores
/// value.Convert&lt;byte&gt;() and never assigns a bool-derived number directly.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_1;
[IncludeInStream(BitLength=1)]
public byte _di_state_2;
[IncludeInStream(BitLength=1)]
public byte _di_state_3;
[IncludeInStream(BitLength=1)]
public byte _di_state_4;
[IncludeInStream(BitLength=1)]
public byte _di_state_5;
[IncludeInStream(BitLength=1)]
public byte _di_state_6;
[IncludeInStream(BitLength=1)]
public byte _di_state_7;
[IncludeInStream(BitLength=1)]
public byte _di_state_8;
/// <summary>
/// Starts byte 1 at bit 8. For digital-input states the byte is (k-1)/8 and the offset inside it is
/// (k-1)%8; for example, _di_state_20 is bit 19, byte 2, offset 3. Whether offset 0 is the high or
/// the low end of the byte is up to the serializer, not this class.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_9;
[IncludeInStream(BitLength=1)]
public byte _di_state_10;
[IncludeInStream(BitLength=1)]
public byte _di_state_11;
[IncludeInStream(BitLength=1)]
public byte _di_state_12;
[IncludeInStream(BitLength=1)]
public byte _di_state_13;
[IncludeInStream(BitLength=1)]
public byte _di_state_14;
[IncludeInStream(BitLength=1)]
public byte _di_state_15;
[IncludeInStream(BitLength=1)]
public byte _di_state_16;
/// <summary>
/// Bit 16, the start of byte 2. These fields are public so that the serializer can reach them,
/// which also means any code can write them without going through Di_State_17. Such a write changes
/// the stream but raises no PropertyChanged.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_17;
[IncludeInStream(BitLength=1)]
public byte _di_state_18;
[IncludeInStream(BitLength=1)]
public byte _di_state_19;
[IncludeInStream(BitLength=1)]
public byte _di_state_20;
[IncludeInStream(BitLength=1)]
public byte _di_state_21;
[IncludeInStream(BitLength=1)]
public byte _di_state_22;
[IncludeInStream(BitLength=1)]
public byte _di_state_23;
[IncludeInStream(BitLength=1)]
public byte _di_state_24;
[IncludeInStream(BitLength=1)]
public byte _di_state_25;
[IncludeInStream(BitLength=1)]
public byte _di_state_26;
[IncludeInStream(BitLength=1)]
public byte _di_state_27;
[IncludeInStream(BitLength=1)]
public byte _di_state_28;
[IncludeInStream(BitLength=1)]
public byte _di_state_29;
[IncludeInStream(BitLength=1)]
public byte _di_state_30;
[IncludeInStream(BitLength=1)]
public byte _di_state_31;
[IncludeInStream(BitLength=1)]
public byte _di_state_32;
/// <summary>
/// Bit 32, the start of byte 4. A new instance holds 0 here, as in every field, because the runtime
/// zeroes fields before the constructor runs and initVars assigns nothing.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_33;
[IncludeInStream(BitLength=1)]
public byte _di_state_34;
[IncludeInStream(BitLength=1)]
public byte _di_state_35;
[IncludeInStream(BitLength=1)]
public byte _di_state_36;
[IncludeInStream(BitLength=1)]
public byte _di_state_37;
[IncludeInStream(BitLength=1)]
public byte _di_state_38;
[IncludeInStream(BitLength=1)]
public byte _di_state_39;
[IncludeInStream(BitLength=1)]
public byte _di_state_40;
[IncludeInStream(BitLength=1)]
public byte _di_state_41;
[IncludeInStream(BitLength=1)]
public byte _di_state_42;
[IncludeInStream(BitLength=1)]
public byte _di_state_43;
[IncludeInStream(BitLength=1)]
public byte _di_state_44;
[IncludeInStream(BitLength=1)]
public byte _di_state_45;
[IncludeInStream(BitLength=1)]
public byte _di_state_46;
[IncludeInStream(BitLength=1)]
public byte _di_state_47;
[IncludeInStream(BitLength=1)]
public byte _di_state_48;
/// <summary>
/// Bit 48, the start of byte 6. Inserting, removing or reordering any field above this point moves
/// this bit and every later one. A peer that expects the fixed offsets traced here would then read
/// shifted values.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_49;
[IncludeInStream(BitLength=1)]
public byte _di_state_50;
[IncludeInStream(BitLength=1)]
public byte _di_state_51;
[IncludeInStream(BitLength=1)]
public byte _di_state_52;
[IncludeInStream(BitLength=1)]
public byte _di_state_53;
[IncludeInStream(BitLength=1)]
public byte _di_state_54;
[IncludeInStream(BitLength=1)]
public byte _di_state_55;
[IncludeInStream(BitLength=1)]
public byte _di_state_56;
[IncludeInStream(BitLength=1)]
public byte _di_state_57;
[IncludeInStream(BitLength=1)]
public byte _di_state_58;
[IncludeInStream(BitLength=1)]
public byte _di_state_59;
[IncludeInStream(BitLength=1)]
public byte _di_state_60;
[IncludeInStream(BitLength=1)]
public byte _di_state_61;
[IncludeInStream(BitLength=1)]
public byte _di_state_62;
[IncludeInStream(BitLength=1)]
public byte _di_state_63;
[IncludeInStream(BitLength=1)]
public byte _di_state_64;
/// <summary>
/// Bit 64, the start of byte 8. The first 64 digital-input states fill bytes 0 to 7 exactly, so
/// this one and _di_state_66 are the only digital-input bits in byte 8.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_65;
/// <summary>
/// Last digital-input state, bit 65, offset 1 in byte 8. The six-bit field below fills the rest of
/// this byte.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_state_66;
/// <summary>
/// Six padding bits, 66 to 71. They complete byte 8 so that relay-output states begin on a byte
/// boundary: 66 + 6 = 72 = 9 * 8. No property exposes this field, so the view cannot change it; it
/// holds 0 on a new instance, or whatever a direct write or deserialization put there. If the
/// digital-input count or this width changes, the sum no longer reaches 72 and every later field
/// moves off its boundary.
/// </summary>
[IncludeInStream(BitLength=6)]
public byte _gap1;
/// <summary>
/// Bit 72, the first bit of byte 9. Relay output k's state is at bit 72 + (k-1). The 16
/// relay-output states fill bits 72 to 87, which is exactly bytes 9 and 10, so the bus-input block
/// needs no padding.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _ro_state_1;
[IncludeInStream(BitLength=1)]
public byte _ro_state_2;
[IncludeInStream(BitLength=1)]
public byte _ro_state_3;
[IncludeInStream(BitLength=1)]
public byte _ro_state_4;
[IncludeInStream(BitLength=1)]
public byte _ro_state_5;
[IncludeInStream(BitLength=1)]
public byte _ro_state_6;
[IncludeInStream(BitLength=1)]
public byte _ro_state_7;
[IncludeInStream(BitLength=1)]
public byte _ro_state_8;
/// <summary>
/// Bit 80 = 72 + 8, the first bit of byte 10. _ro_state_8 above closes byte 9 at bit 79.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _ro_state_9;
[IncludeInStream(BitLength=1)]
public byte _ro_state_10;
[IncludeInStream(BitLength=1)]
public byte _ro_state_11;
[IncludeInStream(BitLength=1)]
public byte _ro_state_12;
[IncludeInStream(BitLength=1)]
public byte _ro_state_13;
[IncludeInStream(BitLength=1)]
public byte _ro_state_14;
[IncludeInStream(BitLength=1)]
public byte _ro_state_15;
/// <summary>
/// Bit 87, the last bit of byte 10 and of the relay-output states.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _ro_state_16;
/// <summary>
/// Bit 88, the first bit of byte 11. Bus input k's state is at bit 88 + (k-1). The 48 bus-input
/// states fill bits 88 to 135, which is bytes 11 to 16, and end the state block at the 17-byte mark
/// with no trailing padding.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_state_1;
[IncludeInStream(BitLength=1)]
public byte _bi_state_2;
[IncludeInStream(BitLength=1)]
public byte _bi_state_3;
[IncludeInStream(BitLength=1)]
public byte _bi_state_4;
[IncludeInStream(BitLength=1)]
public byte _bi_state_5;
[IncludeInStream(BitLength=1)]
public byte _bi_state_6;
[IncludeInStream(BitLength=1)]
public byte _bi_state_7;
[IncludeInStream(BitLength=1)]
public byte _bi_state_8;
[IncludeInStream(BitLength=1)]
public byte _bi_state_9;
[IncludeInStream(BitLength=1)]
public byte _bi_state_10;
[IncludeInStream(BitLength=1)]
public byte _bi_state_11;
[IncludeInStream(BitLength=1)]
public byte _bi_state_12;
[IncludeInStream(BitLength=1)]
public byte _bi_state_13;
[IncludeInStream(BitLength=1)]
public byte _bi_state_14;
[IncludeInStream(BitLength=1)]
public byte _bi_state_15;
[IncludeInStream(BitLength=1)]
public byte _bi_state_16;
/// <summary>
/// Bit 104 = 88 + 16, the first bit of byte 13.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_state_17;
[IncludeInStream(BitLength=1)]
public byte _bi_state_18;
[IncludeInStream(BitLength=1)]
public byte _bi_state_19;
[IncludeInStream(BitLength=1)]
public byte _bi_state_20;
[IncludeInStream(BitLength=1)]
public byte _bi_state_21;
[IncludeInStream(BitLength=1)]
public byte _bi_state_22;
[IncludeInStream(BitLength=1)]
public byte _bi_state_23;
[IncludeInStream(BitLength=1)]
public byte _bi_state_24;
[IncludeInStream(BitLength=1)]
public byte _bi_state_25;
[IncludeInStream(BitLength=1)]
public byte _bi_state_26;
[IncludeInStream(BitLength=1)]
public byte _bi_state_27;
[IncludeInStream(BitLength=1)]
public byte _bi_state_28;
[IncludeInStream(BitLength=1)]
public byte _bi_state_29;
[IncludeInStream(BitLength=1)]
public byte _bi_state_30;
[IncludeInStream(BitLength=1)]
public byte _bi_state_31;
[IncludeInStream(BitLength=1)]
public byte _bi_state_32;
/// <summary>
/// Bit 120 = 88 + 32, the first bit of byte 15.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_state_33;
[IncludeInStream(BitLength=1)]
public byte _bi_state_34;
[IncludeInStream(BitLength=1)]
public byte _bi_state_35;
[IncludeInStream(BitLength=1)]
public byte _bi_state_36;
[IncludeInStream(BitLength=1)]
public byte _bi_state_37;
[IncludeInStream(BitLength=1)]
public byte _bi_state_38;
[IncludeInStream(BitLength=1)]
public byte _bi_state_39;
[IncludeInStream(BitLength=1)]
public byte _bi_state_40;
[IncludeInStream(BitLength=1)]
public byte _bi_state_41;
[IncludeInStream(BitLength=1)]
public byte _bi_state_42;
[IncludeInStream(BitLength=1)]
public byte _bi_state_43;
[IncludeInStream(BitLength=1)]
public byte _bi_state_44;
[IncludeInStream(BitLength=1)]
public byte _bi_state_45;
[IncludeInStream(BitLength=1)]
public byte _bi_state_46;
[IncludeInStream(BitLength=1)]
public byte _bi_state_47;
/// <summary>
/// Bit 135 = 88 + 47, the last bit of byte 16 and of the state block. A state field added anywhere
/// above moves this bit past the byte boundary. The whole force block then moves by the same
/// amount, and a reader that expects it at byte 17 would decode every force flag out of place.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_state_48;
/// <summary>
/// The force block begins here at bit 136, byte 17, and repeats the state layout field for field.
/// Each force flag therefore sits exactly 136 bits after its state flag: _di_force_k is at 136 +
/// (k-1), so this field is bit 136 and _di_force_66 is bit 201. That fixed distance holds only
/// while both halves keep the same fields in the same order and widths.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_force_1;
[IncludeInStream(BitLength=1)]
public byte _di_force_2;
[IncludeInStream(BitLength=1)]
public byte _di_force_3;
[IncludeInStream(BitLength=1)]
public byte _di_force_4;
[IncludeInStream(BitLength=1)]
public byte _di_force_5;
[IncludeInStream(BitLength=1)]
public byte _di_force_6;
[IncludeInStream(BitLength=1)]
public byte _di_force_7;
[IncludeInStream(BitLength=1)]
public byte _di_force_8;
[IncludeInStream(BitLength=1)]
public byte _di_force_9;
[IncludeInStream(BitLength=1)]
public byte _di_force_10;
[IncludeInStream(BitLength=1)]
public byte _di_force_11;
[IncludeInStream(BitLength=1)]
public byte _di_force_12;
[IncludeInStream(BitLength=1)]
public byte _di_force_13;
[IncludeInStream(BitLength=1)]
public byte _di_force_14;
[IncludeInStream(BitLength=1)]
public byte _di_force_15;
/// <summary>
/// Bit 151 = 136 + 15, the last bit of byte 18, which mirrors _di_state_16 at bit 15 in byte 1.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_force_16;
[IncludeInStream(BitLength=1)]
public byte _di_force_17;
[IncludeInStream(BitLength=1)]
public byte _di_force_18;
[IncludeInStream(BitLength=1)]
public byte _di_force_19;
[IncludeInStream(BitLength=1)]
public byte _di_force_20;
[IncludeInStream(BitLength=1)]
public byte _di_force_21;
[IncludeInStream(BitLength=1)]
public byte _di_force_22;
[IncludeInStream(BitLength=1)]
public byte _di_force_23;
[IncludeInStream(BitLength=1)]
public byte _di_force_24;
[IncludeInStream(BitLength=1)]
public byte _di_force_25;
[IncludeInStream(BitLength=1)]
public byte _di_force_26;
[IncludeInStream(BitLength=1)]
public byte _di_force_27;
[IncludeInStream(BitLength=1)]
public byte _di_force_28;
[IncludeInStream(BitLength=1)]
public byte _di_force_29;
[IncludeInStream(BitLength=1)]
public byte _di_force_30;
[IncludeInStream(BitLength=1)]
public byte _di_force_31;
[IncludeInStream(BitLength=1)]
public byte _di_force_32;
/// <summary>
/// Bit 168 = 136 + 32, the first bit of byte 21, 136 bits after _di_state_33 at bit 32.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_force_33;
[IncludeInStream(BitLength=1)]
public byte _di_force_34;
[IncludeInStream(BitLength=1)]
public byte _di_force_35;
[IncludeInStream(BitLength=1)]
public byte _di_force_36;
[IncludeInStream(BitLength=1)]
public byte _di_force_37;
[IncludeInStream(BitLength=1)]
public byte _di_force_38;
[IncludeInStream(BitLength=1)]
public byte _di_force_39;
[IncludeInStream(BitLength=1)]
public byte _di_force_40;
[IncludeInStream(BitLength=1)]
public byte _di_force_41;
[IncludeInStream(BitLength=1)]
public byte _di_force_42;
[IncludeInStream(BitLength=1)]
public byte _di_force_43;
[IncludeInStream(BitLength=1)]
public byte _di_force_44;
[IncludeInStream(BitLength=1)]
public byte _di_force_45;
[IncludeInStream(BitLength=1)]
public byte _di_force_46;
[IncludeInStream(BitLength=1)]
public byte _di_force_47;
[IncludeInStream(BitLength=1)]
public byte _di_force_48;
[IncludeInStream(BitLength=1)]
public byte _di_force_49;
[IncludeInStream(BitLength=1)]
public byte _di_force_50;
[IncludeInStream(BitLength=1)]
public byte _di_force_51;
[IncludeInStream(BitLength=1)]
public byte _di_force_52;
[IncludeInStream(BitLength=1)]
public byte _di_force_53;
[IncludeInStream(BitLength=1)]
public byte _di_force_54;
[IncludeInStream(BitLength=1)]
public byte _di_force_55;
[IncludeInStream(BitLength=1)]
public byte _di_force_56;
[IncludeInStream(BitLength=1)]
public byte _di_force_57;
[IncludeInStream(BitLength=1)]
public byte _di_force_58;
[IncludeInStream(BitLength=1)]
public byte _di_force_59;
[IncludeInStream(BitLength=1)]
public byte _di_force_60;
[IncludeInStream(BitLength=1)]
public byte _di_force_61;
[IncludeInStream(BitLength=1)]
public byte _di_force_62;
[IncludeInStream(BitLength=1)]
public byte _di_force_63;
[IncludeInStream(BitLength=1)]
public byte _di_force_64;
[IncludeInStream(BitLength=1)]
public byte _di_force_65;
/// <summary>
/// Bit 201 = 25 * 8 + 1, offset 1 in byte 25, which mirrors _di_state_66 at offset 1 in byte 8.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _di_force_66;
/// <summary>
/// Bits 202 to 207, the force-block twin of _gap1: 136 + 66 + 6 = 208 = 26 * 8, so relay-output
/// force flags start on byte 26. Like _gap1, no property exposes it. Its value comes only from
/// direct field writes or deserialization, and it is 0 on a new instance.
/// </summary>
[IncludeInStream(BitLength=6)]
public byte _gap2;
/// <summary>
/// Bit 208 = 72 + 136, the first bit of byte 26. Relay output k's force flag is at bit 208 + (k-1),
/// so the 16 flags fill bytes 26 and 27.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _ro_force_1;
[IncludeInStream(BitLength=1)]
public byte _ro_force_2;
[IncludeInStream(BitLength=1)]
public byte _ro_force_3;
[IncludeInStream(BitLength=1)]
public byte _ro_force_4;
[IncludeInStream(BitLength=1)]
public byte _ro_force_5;
[IncludeInStream(BitLength=1)]
public byte _ro_force_6;
[IncludeInStream(BitLength=1)]
public byte _ro_force_7;
[IncludeInStream(BitLength=1)]
public byte _ro_force_8;
[IncludeInStream(BitLength=1)]
public byte _ro_force_9;
[IncludeInStream(BitLength=1)]
public byte _ro_force_10;
[IncludeInStream(BitLength=1)]
public byte _ro_force_11;
[IncludeInStream(BitLength=1)]
public byte _ro_force_12;
[IncludeInStream(BitLength=1)]
public byte _ro_force_13;
[IncludeInStream(BitLength=1)]
public byte _ro_force_14;
[IncludeInStream(BitLength=1)]
public byte _ro_force_15;
/// <summary>
/// Bit 223, the last bit of byte 27 and of the relay-output force flags.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _ro_force_16;
/// <summary>
/// Bit 224 = 88 + 136, the first bit of byte 28. Bus input k's force flag is at bit 224 + (k-1).
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_force_1;
[IncludeInStream(BitLength=1)]
public byte _bi_force_2;
[IncludeInStream(BitLength=1)]
public byte _bi_force_3;
[IncludeInStream(BitLength=1)]
public byte _bi_force_4;
[IncludeInStream(BitLength=1)]
public byte _bi_force_5;
[IncludeInStream(BitLength=1)]
public byte _bi_force_6;
[IncludeInStream(BitLength=1)]
public byte _bi_force_7;
[IncludeInStream(BitLength=1)]
public byte _bi_force_8;
[IncludeInStream(BitLength=1)]
public byte _bi_force_9;
[IncludeInStream(BitLength=1)]
public byte _bi_force_10;
[IncludeInStream(BitLength=1)]
public byte _bi_force_11;
[IncludeInStream(BitLength=1)]
public byte _bi_force_12;
[IncludeInStream(BitLength=1)]
public byte _bi_force_13;
[IncludeInStream(BitLength=1)]
public byte _bi_force_14;
[IncludeInStream(BitLength=1)]
public byte _bi_force_15;
[IncludeInStream(BitLength=1)]
public byte _bi_force_16;
[IncludeInStream(BitLength=1)]
public byte _bi_force_17;
[IncludeInStream(BitLength=1)]
public byte _bi_force_18;
[IncludeInStream(BitLength=1)]
public byte _bi_force_19;
[IncludeInStream(BitLength=1)]
public byte _bi_force_20;
[IncludeInStream(BitLength=1)]
public byte _bi_force_21;
[IncludeInStream(BitLength=1)]
public byte _bi_force_22;
[IncludeInStream(BitLength=1)]
public byte _bi_force_23;
/// <summary>
/// Bit 247 = 224 + 23, offset 7 in byte 30.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_force_24;
[IncludeInStream(BitLength=1)]
public byte _bi_force_25;
[IncludeInStream(BitLength=1)]
public byte _bi_force_26;
[IncludeInStream(BitLength=1)]
public byte _bi_force_27;
[IncludeInStream(BitLength=1)]
public byte _bi_force_28;
[IncludeInStream(BitLength=1)]
public byte _bi_force_29;
[IncludeInStream(BitLength=1)]
public byte _bi_force_30;
[IncludeInStream(BitLength=1)]
public byte _bi_force_31;
[IncludeInStream(BitLength=1)]
public byte _bi_force_32;
[IncludeInStream(BitLength=1)]
public byte _bi_force_33;
[IncludeInStream(BitLength=1)]
public byte _bi_force_34;
[IncludeInStream(BitLength=1)]
public byte _bi_force_35;
[IncludeInStream(BitLength=1)]
public byte _bi_force_36;
[IncludeInStream(BitLength=1)]
public byte _bi_force_37;
[IncludeInStream(BitLength=1)]
public byte _bi_force_38;
[IncludeInStream(BitLength=1)]
public byte _bi_force_39;
[IncludeInStream(BitLength=1)]
public byte _bi_force_40;
[IncludeInStream(BitLength=1)]
public byte _bi_force_41;
[IncludeInStream(BitLength=1)]
public byte _bi_force_42;
[IncludeInStream(BitLength=1)]
public byte _bi_force_43;
[IncludeInStream(BitLength=1)]
public byte _bi_force_44;
[IncludeInStream(BitLength=1)]
public byte _bi_force_45;
[IncludeInStream(BitLength=1)]
public byte _bi_force_46;
[IncludeInStream(BitLength=1)]
public byte _bi_force_47;
/// <summary>
/// Bit 271 = 224 + 47, the last bit of byte 33, so the record is 272 bits, or 34 bytes. Of those
/// bits, 260 hold one-bit flags (130 in each half) and 12 are the two six-bit padding fields.
/// </summary>
[IncludeInStream(BitLength=1)]
public byte _bi_force_48;
/// <summary>
/// Construction has two steps: initVars runs first, then a reflective lookup for an optional hook.
/// All 262 fields are already 0 before either step. The constructor calls no property setter
/// itself, so it raises no PropertyChanged unless the hook does.
/// </summary>
public BobRelayForceData(){
// Runs before the hook lookup, so an InitCustomCode hook always sees the object after initVars has
// finished.
initVars();
// GetType() returns the runtime type, so a public parameterless InitCustomCode on a derived class
// is found too. This GetMethod overload searches only public methods, instance and static,
// including inherited ones. The empty Type array limits the match to an overload with no
// parameters, so a non-public or parameterized InitCustomCode is not found.
System.Reflection.MethodInfo i = this.GetType().GetMethod("InitCustomCode", new Type[0]);
// A null result is the normal case when no hook exists, not an error; construction then ends after
// initVars.
if(i != null) {
// Passing null as the argument array fits the parameterless signature. A hook declared on a
// derived class runs while this base constructor is still executing, before the derived
// constructor body. Anything that body assigns is not set yet when the hook runs. An exception
// from the hook reaches the caller wrapped in TargetInvocationException, and the new expression
// fails.
i.Invoke(this, null);
}
}
/// <summary>
/// Private, non-virtual and empty. The constructor is its only caller in this class, and a derived
/// class cannot override it.
/// </summary>
void initVars(){
}
/// <summary>
/// Protected and non-virtual with an empty body, so a call changes no field and raises no
/// notification. A derived class can reach it but can only hide it with new, not override it.
/// </summary>
protected void CheckMarks(){
}
/// <summary>
/// Binding face of _di_state_1. The getter converts the stored byte with Convert&lt;bool&gt;() on
/// every read and caches nothing, so it reflects whatever the serializer or a direct write last
/// stored. The setter stores value.Convert&lt;byte&gt;() and then raises PropertyChanged with the
/// literal "Di_State_1". That string must match the property name exactly, or views bound to the
/// property will not refresh.
/// </summary>
[Description("lblDigitalinputstate1")]
public bool Di_State_1{get{return _di_state_1.Convert<bool>();} set{_di_state_1=value.Convert<byte>(); RaisePropertyChanged("Di_State_1");}}
/// <summary>
/// This setter, like the others, raises PropertyChanged on every assignment, even one that stores
/// the value already held. It does not compare old and new as Prism's SetProperty does, so writing
/// back an unchanged value still wakes listeners.
/// </summary>
[Description("lblDigitalinputstate2")]
public bool Di_State_2{get{return _di_state_2.Convert<bool>();} set{_di_state_2=value.Convert<byte>(); RaisePropertyChanged("Di_State_2");}}
[Description("lblDigitalinputstate3")]
public bool Di_State_3{get{return _di_state_3.Convert<bool>();} set{_di_state_3=value.Convert<byte>(); RaisePropertyChanged("Di_State_3");}}
[Description("lblDigitalinputstate4")]
public bool Di_State_4{get{return _di_state_4.Convert<bool>();} set{_di_state_4=value.Convert<byte>(); RaisePropertyChanged("Di_State_4");}}
[Description("lblDigitalinputstate5")]
public bool Di_State_5{get{return _di_state_5.Convert<bool>();} set{_di_state_5=value.Convert<byte>(); RaisePropertyChanged("Di_State_5");}}
[Description("lblDigitalinputstate6")]
public bool Di_State_6{get{return _di_state_6.Convert<bool>();} set{_di_state_6=value.Convert<byte>(); RaisePropertyChanged("Di_State_6");}}
[Description("lblDigitalinputstate7")]
public bool Di_State_7{get{return _di_state_7.Convert<bool>();} set{_di_state_7=value.Convert<byte>(); RaisePropertyChanged("Di_State_7");}}
[Description("lblDigitalinputstate8")]
public bool Di_State_8{get{return _di_state_8.Convert<bool>();} set{_di_state_8=value.Convert<byte>(); RaisePropertyChanged("Di_State_8");}}
[Description("lblDigitalinputstate9")]
public bool Di_State_9{get{return _di_state_9.Convert<bool>();} set{_di_state_9=value.Convert<byte>(); RaisePropertyChanged("Di_State_9");}}
/// <summary>
/// Reads and writes _di_state_10, which is stream bit 9, offset 1 in byte 1. Each property must
/// point at the field with its own group and number. A slip such as Di_State_10 over _di_state_11
/// would compile and serialize without complaint but show and change the wrong bit.
/// </summary>
[Description("lblDigitalinputstate10")]
public bool Di_State_10{get{return _di_state_10.Convert<bool>();} set{_di_state_10=value.Convert<byte>(); RaisePropertyChanged("Di_State_10");}}
[Description("lblDigitalinputstate11")]
public bool Di_State_11{get{return _di_state_11.Convert<bool>();} set{_di_state_11=value.Convert<byte>(); RaisePropertyChanged("Di_State_11");}}
[Description("lblDigitalinputstate12")]
public bool Di_State_12{get{return _di_state_12.Convert<bool>();} set{_di_state_12=value.Convert<byte>(); RaisePropertyChanged("Di_State_12");}}
[Description("lblDigitalinputstate13")]
public bool Di_State_13{get{return _di_state_13.Convert<bool>();} set{_di_state_13=value.Convert<byte>(); RaisePropertyChanged("Di_State_13");}}
[Description("lblDigitalinputstate14")]
public bool Di_State_14{get{return _di_state_14.Convert<bool>();} set{_di_state_14=value.Convert<byte>(); RaisePropertyChanged("Di_State_14");}}
[Description("lblDigitalinputstate15")]
public bool Di_State_15{get{return _di_state_15.Convert<bool>();} set{_di_state_15=value.Convert<byte>(); RaisePropertyChanged("Di_State_15");}}
[Description("lblDigitalinputstate16")]
public bool Di_State_16{get{return _di_state_16.Convert<bool>();} set{_di_state_16=value.Convert<byte>(); RaisePropertyChanged("Di_State_16");}}
[Description("lblDigitalinputstate17")]
public bool Di_State_17{get{return _di_state_17.Convert<bool>();} set{_di_state_17=value.Convert<byte>(); RaisePropertyChanged("Di_State_17");}}
[Description("lblDigitalinputstate18")]
public bool Di_State_18{get{return _di_state_18.Convert<bool>();} set{_di_state_18=value.Convert<byte>(); RaisePropertyChanged("Di_State_18");}}
[Description("lblDigitalinputstate19")]
public bool Di_State_19{get{return _di_state_19.Convert<bool>();} set{_di_state_19=value.Convert<byte>(); RaisePropertyChanged("Di_State_19");}}
[Description("lblDigitalinputstate20")]
public bool Di_State_20{get{return _di_state_20.Convert<bool>();} set{_di_state_20=value.Convert<byte>(); RaisePropertyChanged("Di_State_20");}}
[Description("lblDigitalinputstate21")]
public bool Di_State_21{get{return _di_state_21.Convert<bool>();} set{_di_state_21=value.Convert<byte>(); RaisePropertyChanged("Di_State_21");}}
[Description("lblDigitalinputstate22")]
public bool Di_State_22{get{return _di_state_22.Convert<bool>();} set{_di_state_22=value.Convert<byte>(); RaisePropertyChanged("Di_State_22");}}
[Description("lblDigitalinputstate23")]
public bool Di_State_23{get{return _di_state_23.Convert<bool>();} set{_di_state_23=value.Convert<byte>(); RaisePropertyChanged("Di_State_23");}}
[Description("lblDigitalinputstate24")]
public bool Di_State_24{get{return _di_state_24.Convert<bool>();} set{_di_state_24=value.Convert<byte>(); RaisePropertyChanged("Di_State_24");}}
[Description("lblDigitalinputstate25")]
public bool Di_State_25{get{return _di_state_25.Convert<bool>();} set{_di_state_25=value.Convert<byte>(); RaisePropertyChanged("Di_State_25");}}
[Description("lblDigitalinputstate26")]
public bool Di_State_26{get{return _di_state_26.Convert<bool>();} set{_di_state_26=value.Convert<byte>(); RaisePropertyChanged("Di_State_26");}}
/// <summary>
/// Over _di_state_27, bit 26, offset 2 in byte 3. The order of property declarations does not
/// matter to the serializer; only the field order above sets the bit positions.
/// </summary>
[Description("lblDigitalinputstate27")]
public bool Di_State_27{get{return _di_state_27.Convert<bool>();} set{_di_state_27=value.Convert<byte>(); RaisePropertyChanged("Di_State_27");}}
[Description("lblDigitalinputstate28")]
public bool Di_State_28{get{return _di_state_28.Convert<bool>();} set{_di_state_28=value.Convert<byte>(); RaisePropertyChanged("Di_State_28");}}
[Description("lblDigitalinputstate29")]
public bool Di_State_29{get{return _di_state_29.Convert<bool>();} set{_di_state_29=value.Convert<byte>(); RaisePropertyChanged("Di_State_29");}}
[Description("lblDigitalinputstate30")]
public bool Di_State_30{get{return _di_state_30.Convert<bool>();} set{_di_state_30=value.Convert<byte>(); RaisePropertyChanged("Di_State_30");}}
[Description("lblDigitalinputstate31")]
public bool Di_State_31{get{return _di_state_31.Convert<bool>();} set{_di_state_31=value.Convert<byte>(); RaisePropertyChanged("Di_State_31");}}
[Description("lblDigitalinputstate32")]
public bool Di_State_32{get{return _di_state_32.Convert<bool>();} set{_di_state_32=value.Convert<byte>(); RaisePropertyChanged("Di_State_32");}}
[Description("lblDigitalinputstate33")]
public bool Di_State_33{get{return _di_state_33.Convert<bool>();} set{_di_state_33=value.Convert<byte>(); RaisePropertyChanged("Di_State_33");}}
[Description("lblDigitalinputstate34")]
public bool Di_State_34{get{return _di_state_34.Convert<bool>();} set{_di_state_34=value.Convert<byte>(); RaisePropertyChanged("Di_State_34");}}
[Description("lblDigitalinputstate35")]
public bool Di_State_35{get{return _di_state_35.Convert<bool>();} set{_di_state_35=value.Convert<byte>(); RaisePropertyChanged("Di_State_35");}}
[Description("lblDigitalinputstate36")]
public bool Di_State_36{get{return _di_state_36.Convert<bool>();} set{_di_state_36=value.Convert<byte>(); RaisePropertyChanged("Di_State_36");}}
[Description("lblDigitalinputstate37")]
public bool Di_State_37{get{return _di_state_37.Convert<bool>();} set{_di_state_37=value.Convert<byte>(); RaisePropertyChanged("Di_State_37");}}
[Description("lblDigitalinputstate38")]
public bool Di_State_38{get{return _di_state_38.Convert<bool>();} set{_di_state_38=value.Convert<byte>(); RaisePropertyChanged("Di_State_38");}}
[Description("lblDigitalinputstate39")]
public bool Di_State_39{get{return _di_state_39.Convert<bool>();} set{_di_state_39=value.Convert<byte>(); RaisePropertyChanged("Di_State_39");}}
[Description("lblDigitalinputstate40")]
public bool Di_State_40{get{return _di_state_40.Convert<bool>();} set{_di_state_40=value.Convert<byte>(); RaisePropertyChanged("Di_State_40");}}
[Description("lblDigitalinputstate41")]
public bool Di_State_41{get{return _di_state_41.Convert<bool>();} set{_di_state_41=value.Convert<byte>(); RaisePropertyChanged("Di_State_41");}}
[Description("lblDigitalinputstate42")]
public bool Di_State_42{get{return _di_state_42.Convert<bool>();} set{_di_state_42=value.Convert<byte>(); RaisePropertyChanged("Di_State_42");}}
[Description("lblDigitalinputstate43")]
public bool Di_State_43{get{return _di_state_43.Convert<bool>();} set{_di_state_43=value.Convert<byte>(); RaisePropertyChanged("Di_State_43");}}
[Description("lblDigitalinputstate44")]
public bool Di_State_44{get{return _di_state_44.Convert<bool>();} set{_di_state_44=value.Convert<byte>(); RaisePropertyChanged("Di_State_44");}}
[Description("lblDigitalinputstate45")]
public bool Di_State_45{get{return _di_state_45.Convert<bool>();} set{_di_state_45=value.Convert<byte>(); RaisePropertyChanged("Di_State_45");}}
[Description("lblDigitalinputstate46")]
public bool Di_State_46{get{return _di_state_46.Convert<bool>();} set{_di_state_46=value.Convert<byte>(); RaisePropertyChanged("Di_State_46");}}
/// <summary>
/// Over _di_state_47, bit 46, offset 6 in byte 5. A view that sets this and then serializes sends
/// the new bit; one that sets it after serialization has started gets no such guarantee from this
/// class, which has no locking.
/// </summary>
[Description("lblDigitalinputstate47")]
public bool Di_State_47{get{return _di_state_47.Convert<bool>();} set{_di_state_47=value.Convert<byte>(); RaisePropertyChanged("Di_State_47");}}
[Description("lblDigitalinputstate48")]
public bool Di_State_48{get{return _di_state_48.Convert<bool>();} set{_di_state_48=value.Convert<byte>(); RaisePropertyChanged("Di_State_48");}}
[Description("lblDigitalinputstate49")]
public bool Di_State_49{get{return _di_state_49.Convert<bool>();} set{_di_state_49=value.Convert<byte>(); RaisePropertyChanged("Di_State_49");}}
[Description("lblDigitalinputstate50")]
public bool Di_State_50{get{return _di_state_50.Convert<bool>();} set{_di_state_50=value.Convert<byte>(); RaisePropertyChanged("Di_State_50");}}
[Description("lblDigitalinputstate51")]
public bool Di_State_51{get{return _di_state_51.Convert<bool>();} set{_di_state_51=value.Convert<byte>(); RaisePropertyChanged("Di_State_51");}}
[Description("lblDigitalinputstate52")]
public bool Di_State_52{get{return _di_state_52.Convert<bool>();} set{_di_state_52=value.Convert<byte>(); RaisePropertyChanged("Di_State_52");}}
[Description("lblDigitalinputstate53")]
public bool Di_State_53{get{return _di_state_53.Convert<bool>();} set{_di_state_53=value.Convert<byte>(); RaisePropertyChanged("Di_State_53");}}
[Description("lblDigitalinputstate54")]
public bool Di_State_54{get{return _di_state_54.Convert<bool>();} set{_di_state_54=value.Convert<byte>(); RaisePropertyChanged("Di_State_54");}}
[Description("lblDigitalinputstate55")]
public bool Di_State_55{get{return _di_state_55.Convert<bool>();} set{_di_state_55=value.Convert<byte>(); RaisePropertyChanged("Di_State_55");}}
[Description("lblDigitalinputstate56")]
public bool Di_State_56{get{return _di_state_56.Convert<bool>();} set{_di_state_56=value.Convert<byte>(); RaisePropertyChanged("Di_State_56");}}
[Description("lblDigitalinputstate57")]
public bool Di_State_57{get{return _di_state_57.Convert<bool>();} set{_di_state_57=value.Convert<byte>(); RaisePropertyChanged("Di_State_57");}}
[Description("lblDigitalinputstate58")]
public bool Di_State_58{get{return _di_state_58.Convert<bool>();} set{_di_state_58=value.Convert<byte>(); RaisePropertyChanged("Di_State_58");}}
[Description("lblDigitalinputstate59")]
public bool Di_State_59{get{return _di_state_59.Convert<bool>();} set{_di_state_59=value.Convert<byte>(); RaisePropertyChanged("Di_State_59");}}
[Description("lblDigitalinputstate60")]
public bool Di_State_60{get{return _di_state_60.Convert<bool>();} set{_di_state_60=value.Convert<byte>(); RaisePropertyChanged("Di_State_60");}}
[Description("lblDigitalinputstate61")]
public bool Di_State_61{get{return _di_state_61.Convert<bool>();} set{_di_state_61=value.Convert<byte>(); RaisePropertyChanged("Di_State_61");}}
[Description("lblDigitalinputstate62")]
public bool Di_State_62{get{return _di_state_62.Convert<bool>();} set{_di_state_62=value.Convert<byte>(); RaisePropertyChanged("Di_State_62");}}
[Description("lblDigitalinputstate63")]
public bool Di_State_63{get{return _di_state_63.Convert<bool>();} set{_di_state_63=value.Convert<byte>(); RaisePropertyChanged("Di_State_63");}}
[Description("lblDigitalinputstate64")]
public bool Di_State_64{get{return _di_state_64.Convert<bool>();} set{_di_state_64=value.Convert<byte>(); RaisePropertyChanged("Di_State_64");}}
[Description("lblDigitalinputstate65")]
public bool Di_State_65{get{return _di_state_65.Convert<bool>();} set{_di_state_65=value.Convert<byte>(); RaisePropertyChanged("Di_State_65");}}
/// <summary>
/// Last digital-input state property, over bit 65. No property exists for _gap1, so the next
/// property is Ro_State_1 and no binding can reach the padding.
/// </summary>
[Description("lblDigitalinputstate66")]
public bool Di_State_66{get{return _di_state_66.Convert<bool>();} set{_di_state_66=value.Convert<byte>(); RaisePropertyChanged("Di_State_66");}}
/// <summary>
/// Relay-output state properties start here. Ro_State_k reads _ro_state_k at bit 72 + (k-1), so
/// this one is bit 72, the first bit of byte 9, and Ro_State_16 is bit 87.
/// </summary>
[Description("lblRelayoutputstate1")]
public bool Ro_State_1{get{return _ro_state_1.Convert<bool>();} set{_ro_state_1=value.Convert<byte>(); RaisePropertyChanged("Ro_State_1");}}
[Description("lblRelayoutputstate2")]
public bool Ro_State_2{get{return _ro_state_2.Convert<bool>();} set{_ro_state_2=value.Convert<byte>(); RaisePropertyChanged("Ro_State_2");}}
[Description("lblRelayoutputstate3")]
public bool Ro_State_3{get{return _ro_state_3.Convert<bool>();} set{_ro_state_3=value.Convert<byte>(); RaisePropertyChanged("Ro_State_3");}}
[Description("lblRelayoutputstate4")]
public bool Ro_State_4{get{return _ro_state_4.Convert<bool>();} set{_ro_state_4=value.Convert<byte>(); RaisePropertyChanged("Ro_State_4");}}
[Description("lblRelayoutputstate5")]
public bool Ro_State_5{get{return _ro_state_5.Convert<bool>();} set{_ro_state_5=value.Convert<byte>(); RaisePropertyChanged("Ro_State_5");}}
[Description("lblRelayoutputstate6")]
public bool Ro_State_6{get{return _ro_state_6.Convert<bool>();} set{_ro_state_6=value.Convert<byte>(); RaisePropertyChanged("Ro_State_6");}}
[Description("lblRelayoutputstate7")]
public bool Ro_State_7{get{return _ro_state_7.Convert<bool>();} set{_ro_state_7=value.Convert<byte>(); RaisePropertyChanged("Ro_State_7");}}
/// <summary>
/// Bit 79, the last bit of byte 9; Ro_State_9 below starts byte 10 at bit 80.
/// </summary>
[Description("lblRelayoutputstate8")]
public bool Ro_State_8{get{return _ro_state_8.Convert<bool>();} set{_ro_state_8=value.Convert<byte>(); RaisePropertyChanged("Ro_State_8");}}
[Description("lblRelayoutputstate9")]
public bool Ro_State_9{get{return _ro_state_9.Convert<bool>();} set{_ro_state_9=value.Convert<byte>(); RaisePropertyChanged("Ro_State_9");}}
[Description("lblRelayoutputstate10")]
public bool Ro_State_10{get{return _ro_state_10.Convert<bool>();} set{_ro_state_10=value.Convert<byte>(); RaisePropertyChanged("Ro_State_10");}}
[Description("lblRelayoutputstate11")]
public bool Ro_State_11{get{return _ro_state_11.Convert<bool>();} set{_ro_state_11=value.Convert<byte>(); RaisePropertyChanged("Ro_State_11");}}
[Description("lblRelayoutputstate12")]
public bool Ro_State_12{get{return _ro_state_12.Convert<bool>();} set{_ro_state_12=value.Convert<byte>(); RaisePropertyChanged("Ro_State_12");}}
[Description("lblRelayoutputstate13")]
public bool Ro_State_13{get{return _ro_state_13.Convert<bool>();} set{_ro_state_13=value.Convert<byte>(); RaisePropertyChanged("Ro_State_13");}}
[Description("lblRelayoutputstate14")]
public bool Ro_State_14{get{return _ro_state_14.Convert<bool>();} set{_ro_state_14=value.Convert<byte>(); RaisePropertyChanged("Ro_State_14");}}
[Description("lblRelayoutputstate15")]
public bool Ro_State_15{get{return _ro_state_15.Convert<bool>();} set{_ro_state_15=value.Convert<byte>(); RaisePropertyChanged("Ro_State_15");}}
/// <summary>
/// Bit 87, the last relay-output state. Its force counterpart is Ro_Force_16 at bit 223, exactly
/// 136 bits later.
/// </summary>
[Description("lblRelayoutputstate16")]
public bool Ro_State_16{get{return _ro_state_16.Convert<bool>();} set{_ro_state_16=value.Convert<byte>(); RaisePropertyChanged("Ro_State_16");}}
/// <summary>
/// Bus-input state properties cover bits 88 to 135, with Bi_State_k over _bi_state_k at 88 + (k-1).
/// A setter changes only the in-memory byte; the new value reaches the stream only when this object
/// is next serialized.
/// </summary>
[Description("lblBusinputstate1")]
public bool Bi_State_1{get{return _bi_state_1.Convert<bool>();} set{_bi_state_1=value.Convert<byte>(); RaisePropertyChanged("Bi_State_1");}}
[Description("lblBusinputstate2")]
public bool Bi_State_2{get{return _bi_state_2.Convert<bool>();} set{_bi_state_2=value.Convert<byte>(); RaisePropertyChanged("Bi_State_2");}}
[Description("lblBusinputstate3")]
public bool Bi_State_3{get{return _bi_state_3.Convert<bool>();} set{_bi_state_3=value.Convert<byte>(); RaisePropertyChanged("Bi_State_3");}}
[Description("lblBusinputstate4")]
public bool Bi_State_4{get{return _bi_state_4.Convert<bool>();} set{_bi_state_4=value.Convert<byte>(); RaisePropertyChanged("Bi_State_4");}}
[Description("lblBusinputstate5")]
public bool Bi_State_5{get{return _bi_state_5.Convert<bool>();} set{_bi_state_5=value.Convert<byte>(); RaisePropertyChanged("Bi_State_5");}}
[Description("lblBusinputstate6")]
public bool Bi_State_6{get{return _bi_state_6.Convert<bool>();} set{_bi_state_6=value.Convert<byte>(); RaisePropertyChanged("Bi_State_6");}}
[Description("lblBusinputstate7")]
public bool Bi_State_7{get{return _bi_state_7.Convert<bool>();} set{_bi_state_7=value.Convert<byte>(); RaisePropertyChanged("Bi_State_7");}}
[Description("lblBusinputstate8")]
public bool Bi_State_8{get{return _bi_state_8.Convert<bool>();} set{_bi_state_8=value.Convert<byte>(); RaisePropertyChanged("Bi_State_8");}}
[Description("lblBusinputstate9")]
public bool Bi_State_9{get{return _bi_state_9.Convert<bool>();} set{_bi_state_9=value.Convert<byte>(); RaisePropertyChanged("Bi_State_9");}}
[Description("lblBusinputstate10")]
public bool Bi_State_10{get{return _bi_state_10.Convert<bool>();} set{_bi_state_10=value.Convert<byte>(); RaisePropertyChanged("Bi_State_10");}}
[Description("lblBusinputstate11")]
public bool Bi_State_11{get{return _bi_state_11.Convert<bool>();} set{_bi_state_11=value.Convert<byte>(); RaisePropertyChanged("Bi_State_11");}}
[Description("lblBusinputstate12")]
public bool Bi_State_12{get{return _bi_state_12.Convert<bool>();} set{_bi_state_12=value.Convert<byte>(); RaisePropertyChanged("Bi_State_12");}}
[Description("lblBusinputstate13")]
public bool Bi_State_13{get{return _bi_state_13.Convert<bool>();} set{_bi_state_13=value.Convert<byte>(); RaisePropertyChanged("Bi_State_13");}}
[Description("lblBusinputstate14")]
public bool Bi_State_14{get{return _bi_state_14.Convert<bool>();} set{_bi_state_14=value.Convert<byte>(); RaisePropertyChanged("Bi_State_14");}}
[Description("lblBusinputstate15")]
public bool Bi_State_15{get{return _bi_state_15.Convert<bool>();} set{_bi_state_15=value.Convert<byte>(); RaisePropertyChanged("Bi_State_15");}}
[Description("lblBusinputstate16")]
public bool Bi_State_16{get{return _bi_state_16.Convert<bool>();} set{_bi_state_16=value.Convert<byte>(); RaisePropertyChanged("Bi_State_16");}}
[Description("lblBusinputstate17")]
public bool Bi_State_17{get{return _bi_state_17.Convert<bool>();} set{_bi_state_17=value.Convert<byte>(); RaisePropertyChanged("Bi_State_17");}}
[Description("lblBusinputstate18")]
public bool Bi_State_18{get{return _bi_state_18.Convert<bool>();} set{_bi_state_18=value.Convert<byte>(); RaisePropertyChanged("Bi_State_18");}}
[Description("lblBusinputstate19")]
public bool Bi_State_19{get{return _bi_state_19.Convert<bool>();} set{_bi_state_19=value.Convert<byte>(); RaisePropertyChanged("Bi_State_19");}}
[Description("lblBusinputstate20")]
public bool Bi_State_20{get{return _bi_state_20.Convert<bool>();} set{_bi_state_20=value.Convert<byte>(); RaisePropertyChanged("Bi_State_20");}}
[Description("lblBusinputstate21")]
public bool Bi_State_21{get{return _bi_state_21.Convert<bool>();} set{_bi_state_21=value.Convert<byte>(); RaisePropertyChanged("Bi_State_21");}}
[Description("lblBusinputstate22")]
public bool Bi_State_22{get{return _bi_state_22.Convert<bool>();} set{_bi_state_22=value.Convert<byte>(); RaisePropertyChanged("Bi_State_22");}}
[Description("lblBusinputstate23")]
public bool Bi_State_23{get{return _bi_state_23.Convert<bool>();} set{_bi_state_23=value.Convert<byte>(); RaisePropertyChanged("Bi_State_23");}}
/// <summary>
/// Bit 111 = 13 * 8 + 7, the last bit of byte 13; Bi_State_25 starts byte 14 at bit 112.
/// </summary>
[Description("lblBusinputstate24")]
public bool Bi_State_24{get{return _bi_state_24.Convert<bool>();} set{_bi_state_24=value.Convert<byte>(); RaisePropertyChanged("Bi_State_24");}}
[Description("lblBusinputstate25")]
public bool Bi_State_25{get{return _bi_state_25.Convert<bool>();} set{_bi_state_25=value.Convert<byte>(); RaisePropertyChanged("Bi_State_25");}}
[Description("lblBusinputstate26")]
public bool Bi_State_26{get{return _bi_state_26.Convert<bool>();} set{_bi_state_26=value.Convert<byte>(); RaisePropertyChanged("Bi_State_26");}}
[Description("lblBusinputstate27")]
public bool Bi_State_27{get{return _bi_state_27.Convert<bool>();} set{_bi_state_27=value.Convert<byte>(); RaisePropertyChanged("Bi_State_27");}}
[Description("lblBusinputstate28")]
public bool Bi_State_28{get{return _bi_state_28.Convert<bool>();} set{_bi_state_28=value.Convert<byte>(); RaisePropertyChanged("Bi_State_28");}}
[Description("lblBusinputstate29")]
public bool Bi_State_29{get{return _bi_state_29.Convert<bool>();} set{_bi_state_29=value.Convert<byte>(); RaisePropertyChanged("Bi_State_29");}}
[Description("lblBusinputstate30")]
public bool Bi_State_30{get{return _bi_state_30.Convert<bool>();} set{_bi_state_30=value.Convert<byte>(); RaisePropertyChanged("Bi_State_30");}}
[Description("lblBusinputstate31")]
public bool Bi_State_31{get{return _bi_state_31.Convert<bool>();} set{_bi_state_31=value.Convert<byte>(); RaisePropertyChanged("Bi_State_31");}}
[Description("lblBusinputstate32")]
public bool Bi_State_32{get{return _bi_state_32.Convert<bool>();} set{_bi_state_32=value.Convert<byte>(); RaisePropertyChanged("Bi_State_32");}}
[Description("lblBusinputstate33")]
public bool Bi_State_33{get{return _bi_state_33.Convert<bool>();} set{_bi_state_33=value.Convert<byte>(); RaisePropertyChanged("Bi_State_33");}}
[Description("lblBusinputstate34")]
public bool Bi_State_34{get{return _bi_state_34.Convert<bool>();} set{_bi_state_34=value.Convert<byte>(); RaisePropertyChanged("Bi_State_34");}}
[Description("lblBusinputstate35")]
public bool Bi_State_35{get{return _bi_state_35.Convert<bool>();} set{_bi_state_35=value.Convert<byte>(); RaisePropertyChanged("Bi_State_35");}}
[Description("lblBusinputstate36")]
public bool Bi_State_36{get{return _bi_state_36.Convert<bool>();} set{_bi_state_36=value.Convert<byte>(); RaisePropertyChanged("Bi_State_36");}}
[Description("lblBusinputstate37")]
public bool Bi_State_37{get{return _bi_state_37.Convert<bool>();} set{_bi_state_37=value.Convert<byte>(); RaisePropertyChanged("Bi_State_37");}}
[Description("lblBusinputstate38")]
public bool Bi_State_38{get{return _bi_state_38.Convert<bool>();} set{_bi_state_38=value.Convert<byte>(); RaisePropertyChanged("Bi_State_38");}}
[Description("lblBusinputstate39")]
public bool Bi_State_39{get{return _bi_state_39.Convert<bool>();} set{_bi_state_39=value.Convert<byte>(); RaisePropertyChanged("Bi_State_39");}}
[Description("lblBusinputstate40")]
public bool Bi_State_40{get{return _bi_state_40.Convert<bool>();} set{_bi_state_40=value.Convert<byte>(); RaisePropertyChanged("Bi_State_40");}}
[Description("lblBusinputstate41")]
public bool Bi_State_41{get{return _bi_state_41.Convert<bool>();} set{_bi_state_41=value.Convert<byte>(); RaisePropertyChanged("Bi_State_41");}}
[Description("lblBusinputstate42")]
public bool Bi_State_42{get{return _bi_state_42.Convert<bool>();} set{_bi_state_42=value.Convert<byte>(); RaisePropertyChanged("Bi_State_42");}}
[Description("lblBusinputstate43")]
public bool Bi_State_43{get{return _bi_state_43.Convert<bool>();} set{_bi_state_43=value.Convert<byte>(); RaisePropertyChanged("Bi_State_43");}}
[Description("lblBusinputstate44")]
public bool Bi_State_44{get{return _bi_state_44.Convert<bool>();} set{_bi_state_44=value.Convert<byte>(); RaisePropertyChanged("Bi_State_44");}}
[Description("lblBusinputstate45")]
public bool Bi_State_45{get{return _bi_state_45.Convert<bool>();} set{_bi_state_45=value.Convert<byte>(); RaisePropertyChanged("Bi_State_45");}}
[Description("lblBusinputstate46")]
public bool Bi_State_46{get{return _bi_state_46.Convert<bool>();} set{_bi_state_46=value.Convert<byte>(); RaisePropertyChanged("Bi_State_46");}}
[Description("lblBusinputstate47")]
public bool Bi_State_47{get{return _bi_state_47.Convert<bool>();} set{_bi_state_47=value.Convert<byte>(); RaisePropertyChanged("Bi_State_47");}}
/// <summary>
/// Bit 135, the last state bit and the end of byte 16. Its matching force flag, Bi_Force_48, is at
/// bit 271.
/// </summary>
[Description("lblBusinputstate48")]
public bool Bi_State_48{get{return _bi_state_48.Convert<bool>();} set{_bi_state_48=value.Convert<byte>(); RaisePropertyChanged("Bi_State_48");}}
/// <summary>
/// Force-flag properties start here and repeat the state-property pattern over the force fields.
/// Di_Force_k reads _di_force_k at bit 136 + (k-1), so this one is bit 136, the first bit of byte
/// 17. A state property and its force property are separate: setting one stores into its own field,
/// raises notification under its own name only, and leaves the other untouched.
/// </summary>
[Description("lblDigitalinputforce1")]
public bool Di_Force_1{get{return _di_force_1.Convert<bool>();} set{_di_force_1=value.Convert<byte>(); RaisePropertyChanged("Di_Force_1");}}
[Description("lblDigitalinputforce2")]
public bool Di_Force_2{get{return _di_force_2.Convert<bool>();} set{_di_force_2=value.Convert<byte>(); RaisePropertyChanged("Di_Force_2");}}
[Description("lblDigitalinputforce3")]
public bool Di_Force_3{get{return _di_force_3.Convert<bool>();} set{_di_force_3=value.Convert<byte>(); RaisePropertyChanged("Di_Force_3");}}
[Description("lblDigitalinputforce4")]
public bool Di_Force_4{get{return _di_force_4.Convert<bool>();} set{_di_force_4=value.Convert<byte>(); RaisePropertyChanged("Di_Force_4");}}
[Description("lblDigitalinputforce5")]
public bool Di_Force_5{get{return _di_force_5.Convert<bool>();} set{_di_force_5=value.Convert<byte>(); RaisePropertyChanged("Di_Force_5");}}
[Description("lblDigitalinputforce6")]
public bool Di_Force_6{get{return _di_force_6.Convert<bool>();} set{_di_force_6=value.Convert<byte>(); RaisePropertyChanged("Di_Force_6");}}
[Description("lblDigitalinputforce7")]
public bool Di_Force_7{get{return _di_force_7.Convert<bool>();} set{_di_force_7=value.Convert<byte>(); RaisePropertyChanged("Di_Force_7");}}
[Description("lblDigitalinputforce8")]
public bool Di_Force_8{get{return _di_force_8.Convert<bool>();} set{_di_force_8=value.Convert<byte>(); RaisePropertyChanged("Di_Force_8");}}
[Description("lblDigitalinputforce9")]
public bool Di_Force_9{get{return _di_force_9.Convert<bool>();} set{_di_force_9=value.Convert<byte>(); RaisePropertyChanged("Di_Force_9");}}
[Description("lblDigitalinputforce10")]
public bool Di_Force_10{get{return _di_force_10.Convert<bool>();} set{_di_force_10=value.Convert<byte>(); RaisePropertyChanged("Di_Force_10");}}
[Description("lblDigitalinputforce11")]
public bool Di_Force_11{get{return _di_force_11.Convert<bool>();} set{_di_force_11=value.Convert<byte>(); RaisePropertyChanged("Di_Force_11");}}
[Description("lblDigitalinputforce12")]
public bool Di_Force_12{get{return _di_force_12.Convert<bool>();} set{_di_force_12=value.Convert<byte>(); RaisePropertyChanged("Di_Force_12");}}
[Description("lblDigitalinputforce13")]
public bool Di_Force_13{get{return _di_force_13.Convert<bool>();} set{_di_force_13=value.Convert<byte>(); RaisePropertyChanged("Di_Force_13");}}
[Description("lblDigitalinputforce14")]
public bool Di_Force_14{get{return _di_force_14.Convert<bool>();} set{_di_force_14=value.Convert<byte>(); RaisePropertyChanged("Di_Force_14");}}
[Description("lblDigitalinputforce15")]
public bool Di_Force_15{get{return _di_force_15.Convert<bool>();} set{_di_force_15=value.Convert<byte>(); RaisePropertyChanged("Di_Force_15");}}
/// <summary>
/// Bit 151 = 136 + 15, the last bit of byte 18, 136 bits after Di_State_16.
/// </summary>
[Description("lblDigitalinputforce16")]
public bool Di_Force_16{get{return _di_force_16.Convert<bool>();} set{_di_force_16=value.Convert<byte>(); RaisePropertyChanged("Di_Force_16");}}
[Description("lblDigitalinputforce17")]
public bool Di_Force_17{get{return _di_force_17.Convert<bool>();} set{_di_force_17=value.Convert<byte>(); RaisePropertyChanged("Di_Force_17");}}
[Description("lblDigitalinputforce18")]
public bool Di_Force_18{get{return _di_force_18.Convert<bool>();} set{_di_force_18=value.Convert<byte>(); RaisePropertyChanged("Di_Force_18");}}
[Description("lblDigitalinputforce19")]
public bool Di_Force_19{get{return _di_force_19.Convert<bool>();} set{_di_force_19=value.Convert<byte>(); RaisePropertyChanged("Di_Force_19");}}
[Description("lblDigitalinputforce20")]
public bool Di_Force_20{get{return _di_force_20.Convert<bool>();} set{_di_force_20=value.Convert<byte>(); RaisePropertyChanged("Di_Force_20");}}
[Description("lblDigitalinputforce21")]
public bool Di_Force_21{get{return _di_force_21.Convert<bool>();} set{_di_force_21=value.Convert<byte>(); RaisePropertyChanged("Di_Force_21");}}
[Description("lblDigitalinputforce22")]
public bool Di_Force_22{get{return _di_force_22.Convert<bool>();} set{_di_force_22=value.Convert<byte>(); RaisePropertyChanged("Di_Force_22");}}
[Description("lblDigitalinputforce23")]
public bool Di_Force_23{get{return _di_force_23.Convert<bool>();} set{_di_force_23=value.Convert<byte>(); RaisePropertyChanged("Di_Force_23");}}
[Description("lblDigitalinputforce24")]
public bool Di_Force_24{get{return _di_force_24.Convert<bool>();} set{_di_force_24=value.Convert<byte>(); RaisePropertyChanged("Di_Force_24");}}
[Description("lblDigitalinputforce25")]
public bool Di_Force_25{get{return _di_force_25.Convert<bool>();} set{_di_force_25=value.Convert<byte>(); RaisePropertyChanged("Di_Force_25");}}
[Description("lblDigitalinputforce26")]
public bool Di_Force_26{get{return _di_force_26.Convert<bool>();} set{_di_force_26=value.Convert<byte>(); RaisePropertyChanged("Di_Force_26");}}
[Description("lblDigitalinputforce27")]
public bool Di_Force_27{get{return _di_force_27.Convert<bool>();} set{_di_force_27=value.Convert<byte>(); RaisePropertyChanged("Di_Force_27");}}
[Description("lblDigitalinputforce28")]
public bool Di_Force_28{get{return _di_force_28.Convert<bool>();} set{_di_force_28=value.Convert<byte>(); RaisePropertyChanged("Di_Force_28");}}
[Description("lblDigitalinputforce29")]
public bool Di_Force_29{get{return _di_force_29.Convert<bool>();} set{_di_force_29=value.Convert<byte>(); RaisePropertyChanged("Di_Force_29");}}
[Description("lblDigitalinputforce30")]
public bool Di_Force_30{get{return _di_force_30.Convert<bool>();} set{_di_force_30=value.Convert<byte>(); RaisePropertyChanged("Di_Force_30");}}
[Description("lblDigitalinputforce31")]
public bool Di_Force_31{get{return _di_force_31.Convert<bool>();} set{_di_force_31=value.Convert<byte>(); RaisePropertyChanged("Di_Force_31");}}
[Description("lblDigitalinputforce32")]
public bool Di_Force_32{get{return _di_force_32.Convert<bool>();} set{_di_force_32=value.Convert<byte>(); RaisePropertyChanged("Di_Force_32");}}
/// <summary>
/// Bit 168, the first bit of byte 21, mirroring Di_State_33 at bit 32.
/// </summary>
[Description("lblDigitalinputforce33")]
public bool Di_Force_33{get{return _di_force_33.Convert<bool>();} set{_di_force_33=value.Convert<byte>(); RaisePropertyChanged("Di_Force_33");}}
[Description("lblDigitalinputforce34")]
public bool Di_Force_34{get{return _di_force_34.Convert<bool>();} set{_di_force_34=value.Convert<byte>(); RaisePropertyChanged("Di_Force_34");}}
[Description("lblDigitalinputforce35")]
public bool Di_Force_35{get{return _di_force_35.Convert<bool>();} set{_di_force_35=value.Convert<byte>(); RaisePropertyChanged("Di_Force_35");}}
[Description("lblDigitalinputforce36")]
public bool Di_Force_36{get{return _di_force_36.Convert<bool>();} set{_di_force_36=value.Convert<byte>(); RaisePropertyChanged("Di_Force_36");}}
[Description("lblDigitalinputforce37")]
public bool Di_Force_37{get{return _di_force_37.Convert<bool>();} set{_di_force_37=value.Convert<byte>(); RaisePropertyChanged("Di_Force_37");}}
[Description("lblDigitalinputforce38")]
public bool Di_Force_38{get{return _di_force_38.Convert<bool>();} set{_di_force_38=value.Convert<byte>(); RaisePropertyChanged("Di_Force_38");}}
[Description("lblDigitalinputforce39")]
public bool Di_Force_39{get{return _di_force_39.Convert<bool>();} set{_di_force_39=value.Convert<byte>(); RaisePropertyChanged("Di_Force_39");}}
[Description("lblDigitalinputforce40")]
public bool Di_Force_40{get{return _di_force_40.Convert<bool>();} set{_di_force_40=value.Convert<byte>(); RaisePropertyChanged("Di_Force_40");}}
[Description("lblDigitalinputforce41")]
public bool Di_Force_41{get{return _di_force_41.Convert<bool>();} set{_di_force_41=value.Convert<byte>(); RaisePropertyChanged("Di_Force_41");}}
[Description("lblDigitalinputforce42")]
public bool Di_Force_42{get{return _di_force_42.Convert<bool>();} set{_di_force_42=value.Convert<byte>(); RaisePropertyChanged("Di_Force_42");}}
[Description("lblDigitalinputforce43")]
public bool Di_Force_43{get{return _di_force_43.Convert<bool>();} set{_di_force_43=value.Convert<byte>(); RaisePropertyChanged("Di_Force_43");}}
[Description("lblDigitalinputforce44")]
public bool Di_Force_44{get{return _di_force_44.Convert<bool>();} set{_di_force_44=value.Convert<byte>(); RaisePropertyChanged("Di_Force_44");}}
[Description("lblDigitalinputforce45")]
public bool Di_Force_45{get{return _di_force_45.Convert<bool>();} set{_di_force_45=value.Convert<byte>(); RaisePropertyChanged("Di_Force_45");}}
[Description("lblDigitalinputforce46")]
public bool Di_Force_46{get{return _di_force_46.Convert<bool>();} set{_di_force_46=value.Convert<byte>(); RaisePropertyChanged("Di_Force_46");}}
[Description("lblDigitalinputforce47")]
public bool Di_Force_47{get{return _di_force_47.Convert<bool>();} set{_di_force_47=value.Convert<byte>(); RaisePropertyChanged("Di_Force_47");}}
[Description("lblDigitalinputforce48")]
public bool Di_Force_48{get{return _di_force_48.Convert<bool>();} set{_di_force_48=value.Convert<byte>(); RaisePropertyChanged("Di_Force_48");}}
[Description("lblDigitalinputforce49")]
public bool Di_Force_49{get{return _di_force_49.Convert<bool>();} set{_di_force_49=value.Convert<byte>(); RaisePropertyChanged("Di_Force_49");}}
[Description("lblDigitalinputforce50")]
public bool Di_Force_50{get{return _di_force_50.Convert<bool>();} set{_di_force_50=value.Convert<byte>(); RaisePropertyChanged("Di_Force_50");}}
[Description("lblDigitalinputforce51")]
public bool Di_Force_51{get{return _di_force_51.Convert<bool>();} set{_di_force_51=value.Convert<byte>(); RaisePropertyChanged("Di_Force_51");}}
[Description("lblDigitalinputforce52")]
public bool Di_Force_52{get{return _di_force_52.Convert<bool>();} set{_di_force_52=value.Convert<byte>(); RaisePropertyChanged("Di_Force_52");}}
[Description("lblDigitalinputforce53")]
public bool Di_Force_53{get{return _di_force_53.Convert<bool>();} set{_di_force_53=value.Convert<byte>(); RaisePropertyChanged("Di_Force_53");}}
[Description("lblDigitalinputforce54")]
public bool Di_Force_54{get{return _di_force_54.Convert<bool>();} set{_di_force_54=value.Convert<byte>(); RaisePropertyChanged("Di_Force_54");}}
[Description("lblDigitalinputforce55")]
public bool Di_Force_55{get{return _di_force_55.Convert<bool>();} set{_di_force_55=value.Convert<byte>(); RaisePropertyChanged("Di_Force_55");}}
[Description("lblDigitalinputforce56")]
public bool Di_Force_56{get{return _di_force_56.Convert<bool>();} set{_di_force_56=value.Convert<byte>(); RaisePropertyChanged("Di_Force_56");}}
[Description("lblDigitalinputforce57")]
public bool Di_Force_57{get{return _di_force_57.Convert<bool>();} set{_di_force_57=value.Convert<byte>(); RaisePropertyChanged("Di_Force_57");}}
[Description("lblDigitalinputforce58")]
public bool Di_Force_58{get{return _di_force_58.Convert<bool>();} set{_di_force_58=value.Convert<byte>(); RaisePropertyChanged("Di_Force_58");}}
[Description("lblDigitalinputforce59")]
public bool Di_Force_59{get{return _di_force_59.Convert<bool>();} set{_di_force_59=value.Convert<byte>(); RaisePropertyChanged("Di_Force_59");}}
[Description("lblDigitalinputforce60")]
public bool Di_Force_60{get{return _di_force_60.Convert<bool>();} set{_di_force_60=value.Convert<byte>(); RaisePropertyChanged("Di_Force_60");}}
[Description("lblDigitalinputforce61")]
public bool Di_Force_61{get{return _di_force_61.Convert<bool>();} set{_di_force_61=value.Convert<byte>(); RaisePropertyChanged("Di_Force_61");}}
[Description("lblDigitalinputforce62")]
public bool Di_Force_62{get{return _di_force_62.Convert<bool>();} set{_di_force_62=value.Convert<byte>(); RaisePropertyChanged("Di_Force_62");}}
[Description("lblDigitalinputforce63")]
public bool Di_Force_63{get{return _di_force_63.Convert<bool>();} set{_di_force_63=value.Convert<byte>(); RaisePropertyChanged("Di_Force_63");}}
[Description("lblDigitalinputforce64")]
public bool Di_Force_64{get{return _di_force_64.Convert<bool>();} set{_di_force_64=value.Convert<byte>(); RaisePropertyChanged("Di_Force_64");}}
[Description("lblDigitalinputforce65")]
public bool Di_Force_65{get{return _di_force_65.Convert<bool>();} set{_di_force_65=value.Convert<byte>(); RaisePropertyChanged("Di_Force_65");}}
/// <summary>
/// Bit 201, offset 1 in byte 25. No property exposes _gap2, the six bits after it, so Ro_Force_1
/// comes next.
/// </summary>
[Description("lblDigitalinputforce66")]
public bool Di_Force_66{get{return _di_force_66.Convert<bool>();} set{_di_force_66=value.Convert<byte>(); RaisePropertyChanged("Di_Force_66");}}
/// <summary>
/// Relay-output force properties: Ro_Force_k reads _ro_force_k at bit 208 + (k-1), so this one is
/// bit 208, the first bit of byte 26.
/// </summary>
[Description("lblRelayoutputforce1")]
public bool Ro_Force_1{get{return _ro_force_1.Convert<bool>();} set{_ro_force_1=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_1");}}
[Description("lblRelayoutputforce2")]
public bool Ro_Force_2{get{return _ro_force_2.Convert<bool>();} set{_ro_force_2=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_2");}}
[Description("lblRelayoutputforce3")]
public bool Ro_Force_3{get{return _ro_force_3.Convert<bool>();} set{_ro_force_3=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_3");}}
[Description("lblRelayoutputforce4")]
public bool Ro_Force_4{get{return _ro_force_4.Convert<bool>();} set{_ro_force_4=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_4");}}
[Description("lblRelayoutputforce5")]
public bool Ro_Force_5{get{return _ro_force_5.Convert<bool>();} set{_ro_force_5=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_5");}}
[Description("lblRelayoutputforce6")]
public bool Ro_Force_6{get{return _ro_force_6.Convert<bool>();} set{_ro_force_6=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_6");}}
[Description("lblRelayoutputforce7")]
public bool Ro_Force_7{get{return _ro_force_7.Convert<bool>();} set{_ro_force_7=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_7");}}
[Description("lblRelayoutputforce8")]
public bool Ro_Force_8{get{return _ro_force_8.Convert<bool>();} set{_ro_force_8=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_8");}}
[Description("lblRelayoutputforce9")]
public bool Ro_Force_9{get{return _ro_force_9.Convert<bool>();} set{_ro_force_9=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_9");}}
[Description("lblRelayoutputforce10")]
public bool Ro_Force_10{get{return _ro_force_10.Convert<bool>();} set{_ro_force_10=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_10");}}
[Description("lblRelayoutputforce11")]
public bool Ro_Force_11{get{return _ro_force_11.Convert<bool>();} set{_ro_force_11=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_11");}}
[Description("lblRelayoutputforce12")]
public bool Ro_Force_12{get{return _ro_force_12.Convert<bool>();} set{_ro_force_12=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_12");}}
[Description("lblRelayoutputforce13")]
public bool Ro_Force_13{get{return _ro_force_13.Convert<bool>();} set{_ro_force_13=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_13");}}
[Description("lblRelayoutputforce14")]
public bool Ro_Force_14{get{return _ro_force_14.Convert<bool>();} set{_ro_force_14=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_14");}}
[Description("lblRelayoutputforce15")]
public bool Ro_Force_15{get{return _ro_force_15.Convert<bool>();} set{_ro_force_15=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_15");}}
/// <summary>
/// Bit 223, the last bit of byte 27 and of the relay-output force flags.
/// </summary>
[Description("lblRelayoutputforce16")]
public bool Ro_Force_16{get{return _ro_force_16.Convert<bool>();} set{_ro_force_16=value.Convert<byte>(); RaisePropertyChanged("Ro_Force_16");}}
/// <summary>
/// Bus-input force properties: Bi_Force_k reads _bi_force_k at bit 224 + (k-1), so this one is bit
/// 224, the first bit of byte 28, and Bi_Force_48 is bit 271.
/// </summary>
[Description("lblBusinputforce1")]
public bool Bi_Force_1{get{return _bi_force_1.Convert<bool>();} set{_bi_force_1=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_1");}}
[Description("lblBusinputforce2")]
public bool Bi_Force_2{get{return _bi_force_2.Convert<bool>();} set{_bi_force_2=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_2");}}
[Description("lblBusinputforce3")]
public bool Bi_Force_3{get{return _bi_force_3.Convert<bool>();} set{_bi_force_3=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_3");}}
[Description("lblBusinputforce4")]
public bool Bi_Force_4{get{return _bi_force_4.Convert<bool>();} set{_bi_force_4=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_4");}}
[Description("lblBusinputforce5")]
public bool Bi_Force_5{get{return _bi_force_5.Convert<bool>();} set{_bi_force_5=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_5");}}
[Description("lblBusinputforce6")]
public bool Bi_Force_6{get{return _bi_force_6.Convert<bool>();} set{_bi_force_6=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_6");}}
[Description("lblBusinputforce7")]
public bool Bi_Force_7{get{return _bi_force_7.Convert<bool>();} set{_bi_force_7=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_7");}}
[Description("lblBusinputforce8")]
public bool Bi_Force_8{get{return _bi_force_8.Convert<bool>();} set{_bi_force_8=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_8");}}
[Description("lblBusinputforce9")]
public bool Bi_Force_9{get{return _bi_force_9.Convert<bool>();} set{_bi_force_9=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_9");}}
[Description("lblBusinputforce10")]
public bool Bi_Force_10{get{return _bi_force_10.Convert<bool>();} set{_bi_force_10=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_10");}}
[Description("lblBusinputforce11")]
public bool Bi_Force_11{get{return _bi_force_11.Convert<bool>();} set{_bi_force_11=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_11");}}
[Description("lblBusinputforce12")]
public bool Bi_Force_12{get{return _bi_force_12.Convert<bool>();} set{_bi_force_12=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_12");}}
[Description("lblBusinputforce13")]
public bool Bi_Force_13{get{return _bi_force_13.Convert<bool>();} set{_bi_force_13=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_13");}}
[Description("lblBusinputforce14")]
public bool Bi_Force_14{get{return _bi_force_14.Convert<bool>();} set{_bi_force_14=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_14");}}
[Description("lblBusinputforce15")]
public bool Bi_Force_15{get{return _bi_force_15.Convert<bool>();} set{_bi_force_15=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_15");}}
[Description("lblBusinputforce16")]
public bool Bi_Force_16{get{return _bi_force_16.Convert<bool>();} set{_bi_force_16=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_16");}}
[Description("lblBusinputforce17")]
public bool Bi_Force_17{get{return _bi_force_17.Convert<bool>();} set{_bi_force_17=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_17");}}
[Description("lblBusinputforce18")]
public bool Bi_Force_18{get{return _bi_force_18.Convert<bool>();} set{_bi_force_18=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_18");}}
[Description("lblBusinputforce19")]
public bool Bi_Force_19{get{return _bi_force_19.Convert<bool>();} set{_bi_force_19=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_19");}}
[Description("lblBusinputforce20")]
public bool Bi_Force_20{get{return _bi_force_20.Convert<bool>();} set{_bi_force_20=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_20");}}
[Description("lblBusinputforce21")]
public bool Bi_Force_21{get{return _bi_force_21.Convert<bool>();} set{_bi_force_21=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_21");}}
[Description("lblBusinputforce22")]
public bool Bi_Force_22{get{return _bi_force_22.Convert<bool>();} set{_bi_force_22=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_22");}}
[Description("lblBusinputforce23")]
public bool Bi_Force_23{get{return _bi_force_23.Convert<bool>();} set{_bi_force_23=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_23");}}
/// <summary>
/// Bit 247 = 30 * 8 + 7, the last bit of byte 30, 136 bits after Bi_State_24 at bit 111.
/// </summary>
[Description("lblBusinputforce24")]
public bool Bi_Force_24{get{return _bi_force_24.Convert<bool>();} set{_bi_force_24=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_24");}}
[Description("lblBusinputforce25")]
public bool Bi_Force_25{get{return _bi_force_25.Convert<bool>();} set{_bi_force_25=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_25");}}
[Description("lblBusinputforce26")]
public bool Bi_Force_26{get{return _bi_force_26.Convert<bool>();} set{_bi_force_26=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_26");}}
[Description("lblBusinputforce27")]
public bool Bi_Force_27{get{return _bi_force_27.Convert<bool>();} set{_bi_force_27=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_27");}}
[Description("lblBusinputforce28")]
public bool Bi_Force_28{get{return _bi_force_28.Convert<bool>();} set{_bi_force_28=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_28");}}
[Description("lblBusinputforce29")]
public bool Bi_Force_29{get{return _bi_force_29.Convert<bool>();} set{_bi_force_29=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_29");}}
[Description("lblBusinputforce30")]
public bool Bi_Force_30{get{return _bi_force_30.Convert<bool>();} set{_bi_force_30=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_30");}}
[Description("lblBusinputforce31")]
public bool Bi_Force_31{get{return _bi_force_31.Convert<bool>();} set{_bi_force_31=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_31");}}
[Description("lblBusinputforce32")]
public bool Bi_Force_32{get{return _bi_force_32.Convert<bool>();} set{_bi_force_32=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_32");}}
[Description("lblBusinputforce33")]
public bool Bi_Force_33{get{return _bi_force_33.Convert<bool>();} set{_bi_force_33=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_33");}}
[Description("lblBusinputforce34")]
public bool Bi_Force_34{get{return _bi_force_34.Convert<bool>();} set{_bi_force_34=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_34");}}
[Description("lblBusinputforce35")]
public bool Bi_Force_35{get{return _bi_force_35.Convert<bool>();} set{_bi_force_35=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_35");}}
[Description("lblBusinputforce36")]
public bool Bi_Force_36{get{return _bi_force_36.Convert<bool>();} set{_bi_force_36=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_36");}}
[Description("lblBusinputforce37")]
public bool Bi_Force_37{get{return _bi_force_37.Convert<bool>();} set{_bi_force_37=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_37");}}
[Description("lblBusinputforce38")]
public bool Bi_Force_38{get{return _bi_force_38.Convert<bool>();} set{_bi_force_38=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_38");}}
[Description("lblBusinputforce39")]
public bool Bi_Force_39{get{return _bi_force_39.Convert<bool>();} set{_bi_force_39=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_39");}}
[Description("lblBusinputforce40")]
public bool Bi_Force_40{get{return _bi_force_40.Convert<bool>();} set{_bi_force_40=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_40");}}
[Description("lblBusinputforce41")]
public bool Bi_Force_41{get{return _bi_force_41.Convert<bool>();} set{_bi_force_41=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_41");}}
[Description("lblBusinputforce42")]
public bool Bi_Force_42{get{return _bi_force_42.Convert<bool>();} set{_bi_force_42=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_42");}}
[Description("lblBusinputforce43")]
public bool Bi_Force_43{get{return _bi_force_43.Convert<bool>();} set{_bi_force_43=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_43");}}
[Description("lblBusinputforce44")]
public bool Bi_Force_44{get{return _bi_force_44.Convert<bool>();} set{_bi_force_44=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_44");}}
[Description("lblBusinputforce45")]
public bool Bi_Force_45{get{return _bi_force_45.Convert<bool>();} set{_bi_force_45=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_45");}}
[Description("lblBusinputforce46")]
public bool Bi_Force_46{get{return _bi_force_46.Convert<bool>();} set{_bi_force_46=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_46");}}
[Description("lblBusinputforce47")]
public bool Bi_Force_47{get{return _bi_force_47.Convert<bool>();} set{_bi_force_47=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_47");}}
/// <summary>
/// Last property, over bit 271, the final bit of byte 33 and of the record. As in every setter
/// here, the name passed to RaisePropertyChanged is a string literal, so renaming the property
/// without also changing this literal leaves bindings to the new name without updates.
/// </summary>
[Description("lblBusinputforce48")]
public bool Bi_Force_48{get{return _bi_force_48.Convert<bool>();} set{_bi_force_48=value.Convert<byte>(); RaisePropertyChanged("Bi_Force_48");}}
}
}
