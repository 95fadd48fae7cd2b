/*
 * Maps an escape sequence between the enforcer form, whose Hex is a HexByteArray, and a
 * plain-string form for serialization. Outward it uses the array's string form; inward it uses the
 * HexByteArray string constructor.
 */
using TALMEVIO.Policy.Enforcer.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyEscapeSequence
    {
        
        public string Alias { get; set; }        
        public string Hex { get; set; }

    }

    public static class PolicyEscapeSequenceExtensions
    {
        public static PolicyEscapeSequence ToSerializable(this TALMEVIO.Policy.Enforcer.Commands.EscapeSequence es)
        {
            // A null Hex gives a null string here.
            return new PolicyEscapeSequence { Alias = es.Alias, Hex = es.Hex?.ToString() };
        }

        public static TALMEVIO.Policy.Enforcer.Commands.EscapeSequence ToEscapeSequence(this PolicyEscapeSequence es)
        {
            return new TALMEVIO.Policy.Enforcer.Commands.EscapeSequence { Alias = es.Alias, Hex = new HexByteArray(es.Hex) };
        }
    }
}
