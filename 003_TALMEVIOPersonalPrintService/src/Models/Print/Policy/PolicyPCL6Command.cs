/*
 * Maps PCL6 policy commands between the serializable form, where operations and attributes are
 * strings, and the enforcer command objects, which hold HexByte and HexByteArray values. ToCommand
 * picks a remove, replace or set command from the CommandType string and then attaches conditions
 * through AddConditions. ToSerializable writes the runtime class name as CommandType, which is how
 * the two directions line up. Attribute triples are converted field by field.
 */
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PCL6;
using TALMEVIO.Policy.Enforcer.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyPCL6Command: PolicyCommand
    {
        public string Operation { get; set; }
        /// <summary>
        /// Holds the attribute to remove or set, or the attribute to find for a replace.
        /// </summary>
        public PolicyPCL6Attribute Attribute { get; set; }
        /// <summary>
        /// Read only for replace commands.
        /// </summary>
        public PolicyPCL6Attribute Replacement { get; set; }
        /// <summary>
        /// Read only for set commands.
        /// </summary>
        public bool OnlyApplyOnce { get; set; }
    }

    public class PolicyPCL6Attribute
    {
        public string Attribute { get; set; }
        public string ValueType { get; set; }
        public string Value { get; set; }
    }

    public static class PolicyPCL6CommandExtensions
    {
        /// <summary>
        /// A null attr still yields an object, with all three strings null.
        /// </summary>
        public static PolicyPCL6Attribute ToSerializable(this PCL6AttributeAndValue attr)
        {
            var dto = new PolicyPCL6Attribute();
            dto.Attribute = attr?.Attribute?.ToString();
            dto.ValueType = attr?.ValueType?.ToString();
            dto.Value = attr?.Value?.ToString();
            return dto;
        }

        public static PCL6AttributeAndValue ToAttributeAndValue(this PolicyPCL6Attribute attr)
        {
            // Null or empty strings become null members and are not parsed. A null attr gives an
            // object whose members are all null.
            return new TALMEVIO.Policy.Enforcer.Commands.PCL6.PCL6AttributeAndValue
            {
                Attribute = string.IsNullOrEmpty(attr?.Attribute) ? null : new HexByte(attr!.Attribute!),
                ValueType = string.IsNullOrEmpty(attr?.ValueType) ? null : new HexByte(attr!.ValueType!),
                Value = string.IsNullOrEmpty(attr?.Value) ? null : new HexByteArray(attr!.Value!)
            };
        }

        public static BaseCommand ToCommand(this PolicyPCL6Command c)
        {
            
            // CommandType must equal the enforcer class name exactly, with case counted. A null
            // command or any other value falls through to return null.
            switch (c?.CommandType)
            {
                case "PCL6RemoveAttribute":
                    return new TALMEVIO.Policy.Enforcer.Commands.PCL6.PCL6RemoveAttribute
                    {
                        Operation = new HexByte(c.Operation),
                        Attribute = c.Attribute?.ToAttributeAndValue()
                    }.AddConditions(c);
                    
                case "PCL6ReplaceAttribute":

                    // The primary Attribute becomes Find, and Replacement becomes Replace.
                    return new TALMEVIO.Policy.Enforcer.Commands.PCL6.PCL6ReplaceAttribute
                    {
                        Operation = new HexByte(c.Operation),
                        Find = c.Attribute?.ToAttributeAndValue(),
                        Replace = c.Replacement?.ToAttributeAndValue()
                    }.AddConditions(c);


                case "PCL6SetAttribute":
                    return new TALMEVIO.Policy.Enforcer.Commands.PCL6.PCL6SetAttribute
                    {
                        Operation = new HexByte(c.Operation),
                        Attribute = c.Attribute?.ToAttributeAndValue(),
                        OnlyApplyOnce = c.OnlyApplyOnce

                    }.AddConditions(c);

               
            }

            return null;

        }

        public static PolicyPCL6Command? ToSerializable(this PCL6Command? c)
        {
            if (c is null)
                return null;

            // CommandType takes the concrete class name, matching the strings that ToCommand
            // switches on.
            var pol = new PolicyPCL6Command
            {
                CommandType = c.GetType().Name,
                IncludeConditions = c.IncludeConditions?.ToSerializable(),
                ExcludeConditions = c.ExcludeConditions?.ToSerializable()
            };

            // Any other PCL6Command subtype keeps only its type name and conditions.
            switch (c)
            {
                case PCL6RemoveAttribute r:
                    pol.Operation = r.Operation?.ToString();
                    pol.Attribute = r.Attribute?.ToSerializable();
                    break;

                case PCL6ReplaceAttribute r:
                    pol.Operation = r.Operation?.ToString();
                    pol.Attribute = r.Find?.ToSerializable();
                    pol.Replacement = r.Replace?.ToSerializable();
                    break;
                
                case PCL6SetAttribute r:
                    pol.Operation = r.Operation?.ToString();
                    pol.Attribute = r.Attribute?.ToSerializable();
                    pol.OnlyApplyOnce = r.OnlyApplyOnce;
                    break;
            }

            return pol;
        }
    }
}
