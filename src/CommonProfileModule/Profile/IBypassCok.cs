/*
 * Declares settable flags for whether a bypass affects Cok; one variant adds a read-only
 * availability flag and another adds a second flag.
 */
namespace CommonProfileModule.Profile
{
  public interface IBypassCok
  {
    bool BypassAffectsCok { get; set; }
  }

  public interface IBypassCokOutput : IBypassCok
  {
    bool BypassAffectsCokAvailable { get; }
  }

  public interface IBypassCokCombined : IBypassCok
  {
    bool BypassAffectsCok2 { get; set; }
  }
}
