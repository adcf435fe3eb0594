/*
 * Holds one pair of signed 16-bit values, Input and Output.
 */
using System;

namespace SpeedyConverterModule.Profile.LinearizationDatabase
{
  public class SpeedyLinEntry
  {
    public Int16 Input { set; get; }
    public Int16 Output { set; get; }
  }
}
