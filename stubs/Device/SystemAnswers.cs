// Stand-in for the system card of the ComCard Pro rack (SyvaTec's system device and its
// services talk to it); the card itself is not rebuilt. Added to the card protocols of the stand-in:
// - card commands (protocol 17, SyvaTec's command classes and ids): login with user and password (error
//   5 for a wrong password, a locked or disabled account or an unknown user; 25 when the user must
//   change the password first), the connection info of the logged-in user, the user commands (add,
//   modify, delete, get, lock, change own and another user's password), and the licence, which the
//   stand-in always refuses (error 5): it makes no licence valid;
// - data exchange (protocol 18, WendyProtocolModule's commands): file listing by page and file data of the card's
//   SD card, a folder that a test or the command line gives it, under the program's paths ("\"
//   separated from the card's root); its files and folders carry their own size and time (their
//   last write, UTC); a file that is not there is answered with 1 (NoSuchFile).
// The users are kept by the card; after every change their list is written into the card's user
// overview block (UserOverallStatus) when the card holds one. Set time, the version check and the
// services' blocks are the stand-in's common answers (StandInDevice.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using SystemCardCommandIds = SyvaTec.Commands.SystemCardCommandIds;

namespace DeviceStandIn
{
    /// <summary>A user account of the system card.</summary>
    public class SystemUser
    {
        public string LoginName { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Password { get; set; } = "";
        public UserRoleType Role { get; set; } = UserRoleType.ADMINISTRATOR;
        public bool AccountEnabled { get; set; } = true;
        public bool Locked { get; set; }
        public bool ForcePasswordChange { get; set; }
        /// <summary>The user's rights, one bit each (bit n is the right of value n).</summary>
        public ulong Rights { get; set; } = ulong.MaxValue;
    }

    public partial class Card
    {
        /// <summary>The user accounts of the system card.</summary>
        public List<SystemUser> Users { get; } = new List<SystemUser>();

        /// <summary>The user logged in last on this card.</summary>
        public SystemUser LoggedIn { get; set; }

        /// <summary>The folder that holds the files and folders of the card's SD card; null: none.</summary>
        public string SdCard { get; set; }
    }

    public partial class StandInDevice
    {
        // the system card's answers (DravaRia EnhancedCommandExecutionErrorCodes)
        private const uint InvalidParam = EnhancedCommandExecutionErrorCodes.INVALID_PARAM;
        private const uint InvalidLoginName = EnhancedCommandExecutionErrorCodes.INVALID_LOGIN_NAME;
        private const uint UserListFull = EnhancedCommandExecutionErrorCodes.USER_LIST_ALREADY_FULL;
        private const uint RemoveLastAdmin = EnhancedCommandExecutionErrorCodes.REMOVE_LAST_ADMIN;
        private const uint ForcePasswordChange = EnhancedCommandExecutionErrorCodes.FORCE_PASSWORD_CHANGE;
        private const int MaxUsers = 35;
        private const int FilesPerPage = 50;
        private const int FileInfoLength = 272;
        private const ushort DirectoryAttribute = 0x10;
        // the card's "no such file" (WendyProtocolModule's GetFileDataCmd hands it on as FileNotFoundException)
        private const uint NoSuchFile = 1;

        private void UseSystemAnswers()
        {
            CardPacketHandler commands = CardProtocols[CommandProtocol];
            CardProtocols[CommandProtocol] = (card, packet) => SystemCommand(card, packet) ?? commands(card, packet);
            CardPacketHandler exchange = CardProtocols[(ushort)DataType.EnhancedDataExechange];
            CardProtocols[(ushort)DataType.EnhancedDataExechange] = (card, packet) => FileExchange(card, packet) ?? exchange(card, packet);
        }

        /// <summary>The system card's commands; null for the commands of the other cards.</summary>
        private IEnumerable<(ushort, byte[])> SystemCommand(Card card, byte[] packet)
        {
            ushort cmdId = BitConverter.ToUInt16(packet, 0);
            byte[] payload = packet.Skip(4).ToArray();
            uint error = Ok;
            byte[] answer = new byte[0];
            lock (card)
            {
                switch (cmdId)
                {
                    case (ushort)BobCmd.LoginViaCredentials:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            if (user == null || user.Password != Text(payload, 32) || !user.AccountEnabled || user.Locked)
                            {
                                error = InvalidParam;
                            }
                            else if (user.ForcePasswordChange)
                            {
                                error = ForcePasswordChange;
                            }
                            else
                            {
                                card.LoggedIn = user;
                                answer = Concat(Utf8(user.FirstName), Utf8(user.LastName), BitConverter.GetBytes(user.Rights), new[] { (byte)user.Role }, new byte[3]);
                            }
                            break;
                        }
                    case (ushort)BobCmd.GetConnectionInfoCmdId:
                        {
                            SystemUser user = card.LoggedIn ?? new SystemUser { LoginName = "", Role = 0, Rights = 0 };
                            answer = Concat(new[] { (byte)ConnectionType.MS, (byte)user.Role }, new byte[2], BitConverter.GetBytes(user.Rights), Ascii(user.LoginName));
                            break;
                        }
                    case (ushort)BobCmd.AddUser:
                        if (card.Users.Any(u => u.LoginName == Text(payload, 0)))
                        {
                            error = InvalidLoginName;
                        }
                        else if (card.Users.Count >= MaxUsers)
                        {
                            error = UserListFull;
                        }
                        else
                        {
                            card.Users.Add(new SystemUser
                            {
                                LoginName = Text(payload, 0),
                                FirstName = Text(payload, 32),
                                LastName = Text(payload, 64),
                                Password = Text(payload, 96),
                                Role = (UserRoleType)payload[128],
                                AccountEnabled = payload[129] != 0,
                                ForcePasswordChange = payload[130] != 0
                            });
                        }
                        break;
                    case (ushort)BobCmd.ModifyUser:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            var role = (UserRoleType)payload[96];
                            if (user == null)
                            {
                                error = InvalidLoginName;
                            }
                            else if (IsLastAdmin(card, user) && (role != UserRoleType.ADMINISTRATOR || payload[97] == 0))
                            {
                                error = RemoveLastAdmin;
                            }
                            else
                            {
                                user.FirstName = Text(payload, 32);
                                user.LastName = Text(payload, 64);
                                user.Role = role;
                                user.AccountEnabled = payload[97] != 0;
                            }
                            break;
                        }
                    case (ushort)BobCmd.DeleteUser:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            error = user == null ? InvalidLoginName : IsLastAdmin(card, user) ? RemoveLastAdmin : Ok;
                            if (error == Ok)
                            {
                                card.Users.Remove(user);
                            }
                            break;
                        }
                    case (ushort)BobCmd.GetUser:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            if (user == null)
                            {
                                error = InvalidLoginName;
                            }
                            else
                            {
                                answer = Concat(Utf8(user.FirstName), Utf8(user.LastName), new[] { (byte)user.Role, (byte)(user.AccountEnabled ? 1 : 0), (byte)(user.ForcePasswordChange ? 1 : 0), (byte)0 });
                            }
                            break;
                        }
                    case (ushort)BobCmd.SetUserLockedState:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            error = user == null ? InvalidLoginName : Ok;
                            if (user != null)
                            {
                                user.Locked = payload[32] != 0;
                            }
                            break;
                        }
                    case (ushort)BobCmd.ChangeOwnPassword:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            if (user == null || user.Password != Text(payload, 32))
                            {
                                error = InvalidParam;
                            }
                            else
                            {
                                user.Password = Text(payload, 64);
                                user.ForcePasswordChange = false;
                            }
                            break;
                        }
                    case (ushort)BobCmd.ChangeUserPassword:
                        {
                            SystemUser user = card.Users.FirstOrDefault(u => u.LoginName == Text(payload, 0));
                            error = user == null ? InvalidLoginName : Ok;
                            if (user != null)
                            {
                                user.Password = Text(payload, 32);
                                user.ForcePasswordChange = payload[64] != 0;
                            }
                            break;
                        }
                    case SystemCardCommandIds.SET_LICENSE:
                        // the stand-in makes no licence valid
                        error = InvalidParam;
                        break;
                    default:
                        return null;
                }
                if (error == Ok && cmdId != (ushort)BobCmd.LoginViaCredentials && cmdId != (ushort)BobCmd.GetConnectionInfoCmdId && cmdId != (ushort)BobCmd.GetUser)
                {
                    WriteUserOverview(card);
                }
            }
            return new[] { (CommandProtocol, Reply(packet, BitConverter.GetBytes(error), answer)) };
        }

        /// <summary>File listing and file data of the data exchange; null for its other commands.</summary>
        private IEnumerable<(ushort, byte[])> FileExchange(Card card, byte[] packet)
        {
            var cmd = (ExchangeCmd)BitConverter.ToUInt16(packet, 0);
            byte[] payload = packet.Skip(4).ToArray();
            uint error = Ok;
            byte[] answer = new byte[0];
            if (Legacy || (cmd != ExchangeCmd.Fi_ListFiles && cmd != ExchangeCmd.Fi_GetFileData))
            {
                return null;
            }
            lock (card)
            {
                if (cmd == ExchangeCmd.Fi_ListFiles)
                {
                    ushort page = BitConverter.ToUInt16(payload, 0);
                    var folder = new DirectoryInfo(SdPath(card, Encoding.ASCII.GetString(payload, 4, 256).TrimEnd('\0')));
                    // the folder's files and subfolders, one entry each
                    List<FileSystemInfo> entries = card.SdCard != null && folder.Exists
                        ? folder.GetFileSystemInfos().OrderBy(e => e.Name, StringComparer.Ordinal).ToList() : new List<FileSystemInfo>();
                    var onPage = entries.Skip(page * FilesPerPage).Take(FilesPerPage).ToList();
                    answer = new byte[4 + FilesPerPage * FileInfoLength];
                    BitConverter.GetBytes((ushort)onPage.Count).CopyTo(answer, 0);
                    answer[2] = (byte)(entries.Count > (page + 1) * FilesPerPage ? 1 : 0);
                    for (int i = 0; i < onPage.Count; i++)
                    {
                        int offset = 4 + i * FileInfoLength;
                        DateTime time = onPage[i].LastWriteTimeUtc;
                        BitConverter.GetBytes((uint)(onPage[i] is FileInfo file ? file.Length : 0)).CopyTo(answer, offset);
                        BitConverter.GetBytes(onPage[i] is DirectoryInfo ? DirectoryAttribute : (ushort)0).CopyTo(answer, offset + 4);
                        BitConverter.GetBytes((ushort)time.Year).CopyTo(answer, offset + 6);
                        new[] { (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute, (byte)time.Second }.CopyTo(answer, offset + 8);
                        Encoding.ASCII.GetBytes(onPage[i].Name).Take(255).ToArray().CopyTo(answer, offset + 16);
                    }
                }
                else
                {
                    uint position = BitConverter.ToUInt32(payload, 0);
                    uint size = BitConverter.ToUInt32(payload, 4);
                    string name = SdPath(card, Encoding.ASCII.GetString(payload, 8, 256).TrimEnd('\0'));
                    if (card.SdCard == null || !File.Exists(name))
                    {
                        error = NoSuchFile;
                    }
                    else
                    {
                        byte[] part = File.ReadAllBytes(name).Skip((int)position).Take((int)size).ToArray();
                        answer = Concat(BitConverter.GetBytes((uint)part.Length), part);
                    }
                }
            }
            return new[] { ((ushort)DataType.EnhancedDataExechange, Reply(packet, BitConverter.GetBytes(error), answer)) };
        }

        /// <summary>A path of the program's ("\" separated, from the card's root) in the card's SD card folder.</summary>
        private static string SdPath(Card card, string path)
        {
            return Path.Combine(new[] { card.SdCard ?? "" }.Concat(path.Split('\\', StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        private static bool IsLastAdmin(Card card, SystemUser user)
        {
            return user.Role == UserRoleType.ADMINISTRATOR && user.AccountEnabled &&
                card.Users.Count(u => u.Role == UserRoleType.ADMINISTRATOR && u.AccountEnabled) == 1;
        }

        /// <summary>The users into the card's user overview block, if it holds one.</summary>
        private static void WriteUserOverview(Card card)
        {
            foreach (AtgContainer container in card.Containers.Values)
            {
                var overview = container.AllBlocks.Select(b => b.Item2).OfType<UserOverallStatus>().FirstOrDefault();
                if (overview == null)
                {
                    continue;
                }
                overview._UsedItems = (ushort)card.Users.Count;
                for (int i = 0; i < overview._Items.Length; i++)
                {
                    SystemUser user = i < card.Users.Count ? card.Users[i] : null;
                    overview._Items[i]._LoginName = user?.LoginName ?? "";
                    overview._Items[i]._FirstName = user?.FirstName ?? "";
                    overview._Items[i]._LastName = user?.LastName ?? "";
                    overview._Items[i]._Role = user?.Role ?? 0;
                    overview._Items[i]._AccountEnabled = (byte)(user?.AccountEnabled == true ? 1 : 0);
                    overview._Items[i]._AccountLocked = (byte)(user?.Locked == true ? 1 : 0);
                    overview._Items[i]._ForcePasswordChange = (byte)(user?.ForcePasswordChange == true ? 1 : 0);
                }
                container.SetBlock(overview.Address, overview);
            }
        }

        /// <summary>A text of a fixed 32-byte field, up to its first zero byte.</summary>
        private static string Text(byte[] payload, int offset)
        {
            return Encoding.UTF8.GetString(payload, offset, 32).Split('\0')[0];
        }

        private static byte[] Utf8(string text) => Field(Encoding.UTF8.GetBytes(text));

        private static byte[] Ascii(string text) => Field(Encoding.ASCII.GetBytes(text));

        /// <summary>A fixed 32-byte field: at most 30 bytes of text, zero-padded.</summary>
        private static byte[] Field(byte[] text)
        {
            var field = new byte[32];
            Array.Copy(text, field, Math.Min(text.Length, 30));
            return field;
        }

        private static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();
    }
}
