/*
 * Carries the value of type T that a failed interpolation falls back to, together with a message,
 * the wrapped cause and flags the thrower sets; the non-generic subclass fixes T to object.
 */
using System;

namespace SpeedyConverterModule.Profile.Interpolation
{
  public class InterpolationException<T> : Exception
  {
    public InterpolationException()
    {
    }

    public InterpolationException(T value, string message, Exception e = null)
    {
      Value = value;
      Message = message;
      BaseException = e;
    }

    /// <summary>
    /// Overridden as an auto-property so callers read the constructor's text; the parameterless
    /// constructor leaves it null.
    /// </summary>
    public override string Message { get; }

    public Exception BaseException { get; private set; }

    public bool IsValid { get; set; }

    public bool IsDefault { get; set; }

    public T Value { get; private set; }
    /// <summary>
    /// Appends the wrapped cause's full text after the base text when one was given.
    /// </summary>
    public override string ToString()
    {
        if (BaseException != null)
        {
            return $"{base.ToString()}; BaseException: {BaseException.ToString()}";
        }
        return base.ToString();
    }
  }

  public class InterpolationException : InterpolationException<object>
  {
  }
}
