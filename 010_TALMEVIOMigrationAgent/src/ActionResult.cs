/*
 * Result types: a struct pairing an upload outcome with a workstation action, and two outcome
 * enums whose zero value is Unknown.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.Agent
{
    public struct ActionResult
    {
        public UploadResult UploadResult;
        
        public WorkstationAction ClientAction;
    }
    
    public enum UpdateConfigResult
    { Unknown, Fail, Success }
    
    public enum UploadResult
    { Unknown, Fail, Success }
    
}
