/*
 * Holds a printer-information snapshot: scalar counters and flags as settable properties, plus
 * five collections of nested record types for consoles, input trays, outputs, interpreters and
 * supplies. The collections are fixed when the object is built, because only the constructor calls
 * the private setters and it exposes just a read-only wrapper over its own copy of each list. The
 * nested records are plain mutable property bags with no validation of capacities or levels.
 */
using System.Collections.Generic;

namespace TALMEVIO.VPSX.DataType;

public class MIB : TALMEVIO.VPSX.SOAP.VPSXObject
{
     private IReadOnlyList<MIB.Console> consoles;

     private IReadOnlyList<MIB.Input> inputs;

     private IReadOnlyList<MIB.Output> outputs;

     private IReadOnlyList<MIB.Interpreter> interpreters;

     private IReadOnlyList<MIB.Supply> supplies;

     public string HostDescription { get; set; }

     public int PrinterErrors { get; set; }

     public int TotalPages { get; set; }

     public bool Color { get; set; }

     public bool Duplex { get; set; }

    public IReadOnlyList<MIB.Console> Consoles
    {
        get => this.consoles;
        private set => consoles = value;
    }

    public IReadOnlyList<MIB.Input> Inputs
    {
        get => this.inputs;
        private set => inputs = value;
    }

    public IReadOnlyList<MIB.Output> Outputs
    {
        get => this.outputs;
        private set => outputs = value;
    }

    public IReadOnlyList<MIB.Interpreter> Interpreters
    {
        get => this.interpreters;
        private set => interpreters = value;
    }

    public IReadOnlyList<MIB.Supply> Supplies
    {
        get => this.supplies;
        private set => supplies = value;
    }

    /// <summary>
    /// Unqualified Console here binds to the nested MIB.Console, which hides System.Console inside
    /// this class. Each list is copied before wrapping, so later adds or removes on the caller's
    /// list do not show through. The element objects themselves are shared, so edits to them do
    /// show through. A null list makes the List constructor throw ArgumentNullException, and an
    /// empty one gives an empty collection.
    /// </summary>
    public MIB(IList<Console> consoles, IList<MIB.Input> inputs, IList<MIB.Output> outputs, IList<MIB.Interpreter> interpreters, IList<MIB.Supply> supplies)
    {
         this.Consoles = new List<Console>((IEnumerable<Console>) consoles).AsReadOnly();
         this.Inputs = new List<MIB.Input>((IEnumerable<MIB.Input>) inputs).AsReadOnly();
         this.Outputs = new List<MIB.Output>((IEnumerable<MIB.Output>) outputs).AsReadOnly();
         this.Interpreters = new List<MIB.Interpreter>((IEnumerable<MIB.Interpreter>) interpreters).AsReadOnly();
         this.Supplies = new List<MIB.Supply>((IEnumerable<MIB.Supply>) supplies).AsReadOnly();
    }

    public class Console
     {
          public string Text { get; set; }
     }

    public class Input
     {
          public string Name { get; set; }

          public string MediaName { get; set; }

          public int MaxCapacity { get; set; }

          public int CurrentLevel { get; set; }
     }

    public class Output
     {
          public string Name { get; set; }

          public int MaxCapacity { get; set; }
     }

    public class Interpreter
     {
          public string Description { get; set; }

          public string Level { get; set; }

          public string Version { get; set; }
     }

    public class Supply
     {
          public string Description { get; set; }

          public int Level { get; set; }
     }
}
