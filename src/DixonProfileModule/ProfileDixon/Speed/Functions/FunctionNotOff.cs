/*
 * Behaves as FunctionOff except that Function_Not_Off returns true.
 */
namespace DixonProfileModule.ProfileDixon.Speed.Functions
{
    public class FunctionNotOff : FunctionOff
    {

        public override bool Function_Not_Off => true;
    }
}
