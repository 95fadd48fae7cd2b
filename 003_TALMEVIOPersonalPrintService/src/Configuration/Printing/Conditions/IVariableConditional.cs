/*
 * Decides whether a condition holds for a dictionary that maps variable names to string values.
 */
using System.Collections.Generic;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing.Conditions
{
    public interface IVariableConditional
    {
        bool IsTrue(Dictionary<string, string> variables);
    }
}
