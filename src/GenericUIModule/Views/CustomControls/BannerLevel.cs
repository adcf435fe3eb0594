/*
 * Levels a banner can be given, numbered from zero in declared order.
 */
namespace GenericUIModule.Views.CustomControls;

public enum BannerLevel
{
    Config,
    Info,
    Warning,
    Error
}
