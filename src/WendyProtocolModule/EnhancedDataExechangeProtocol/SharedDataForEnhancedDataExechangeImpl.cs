/*
 * Tracks, per socket, which exchanges hold each card-side registration, so a registration counts
 * as released only once no exchange holds it. Blocks, containers and event types share one
 * dictionary and are told apart by their key types. Register adds the owner to the key's set,
 * creating the set on first use. Unregister removes the owner and returns true only when it was
 * the last one.
 */
using System.Collections.Generic;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Registrations of all data exchanges on one socket (IAtgSocket.GetSharedData): the card keeps
  /// one registration per channel, so it is cancelled only when the last exchange that asked for
  /// it lets it go.
  /// </summary>
  public class SharedDataForEnhancedDataExechangeImpl
  {
    /// <summary>
    /// Keys are BlockKey, ContainerKey or a boxed EventTypes value. Values of different types never
    /// compare equal, so a container id and an event type with the same number stay apart.
    /// </summary>
    private readonly Dictionary<object, HashSet<IEnhancedDataExechange>> registrations = new Dictionary<object, HashSet<IEnhancedDataExechange>>();

    public void RegisterBlock(byte componentID, byte index, IEnhancedDataExechange owner)
    {
      Register(new BlockKey(componentID, index), owner);
    }

    /// <summary>
    /// Returns true when the owner held the registration and no other exchange does.
    /// </summary>
    public bool UnregisterBlock(byte componentID, byte index, IEnhancedDataExechange owner)
    {
      return Unregister(new BlockKey(componentID, index), owner);
    }

    public void RegisterContainer(ushort containerID, IEnhancedDataExechange owner)
    {
      Register(new ContainerKey(containerID), owner);
    }

    public bool UnregisterContainer(ushort containerID, IEnhancedDataExechange owner)
    {
      return Unregister(new ContainerKey(containerID), owner);
    }

    public void RegisterEvents(EventTypes type, IEnhancedDataExechange owner)
    {
      Register(type, owner);
    }

    public bool UnregisterEvents(EventTypes type, IEnhancedDataExechange owner)
    {
      return Unregister(type, owner);
    }

    private void Register(object key, IEnhancedDataExechange owner)
    {
      // The dictionary itself serves as the lock, so changes from different exchanges never
      // interleave.
      lock (registrations)
      {
        HashSet<IEnhancedDataExechange> owners;
        if (!registrations.TryGetValue(key, out owners))
        {
          owners = new HashSet<IEnhancedDataExechange>();
          registrations.Add(key, owners);
        }
        // A HashSet ignores a second registration by the same owner, so one unregister undoes any
        // number of registers by it.
        owners.Add(owner);
      }
    }

    private bool Unregister(object key, IEnhancedDataExechange owner)
    {
      lock (registrations)
      {
        HashSet<IEnhancedDataExechange> owners;
        // An unknown key, or an owner that never registered, returns false and changes nothing.
        if (!registrations.TryGetValue(key, out owners) || !owners.Remove(owner))
          return false;

        // Example: A and B register block (3, 1). A leaving returns false; B leaving then returns
        // true and drops the key; a further call returns false.
        if (owners.Count > 0)
          return false;

        registrations.Remove(key);
        return true;
      }
    }

    /// <summary>
    /// Equality comes from the default value-type comparison of both fields, so two keys with the
    /// same component and index find the same entry.
    /// </summary>
    private struct BlockKey
    {
      private readonly byte componentID;
      private readonly byte index;

      public BlockKey(byte componentID, byte index)
      {
        this.componentID = componentID;
        this.index = index;
      }
    }

    private struct ContainerKey
    {
      private readonly ushort containerID;

      public ContainerKey(ushort containerID)
      {
        this.containerID = containerID;
      }
    }
  }
}
