/*
 * Immutable result of validating service task options. It can be created only through the Success
 * and Fail factories, because the constructor and setters are private.
 */
namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks
{
    public class ServiceTaskOptionsValidationResult
    {
        private ServiceTaskOptionsValidationResult()
        {
        }

        public bool Succeeded { get; private set; }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// ErrorMessage stays null on success.
        /// </summary>
        public static ServiceTaskOptionsValidationResult Success()
            => new ServiceTaskOptionsValidationResult
            {
                Succeeded = true
            };

        /// <summary>
        /// errorMessage is stored as given, even if null.
        /// </summary>
        public static ServiceTaskOptionsValidationResult Fail(string errorMessage)
            => new ServiceTaskOptionsValidationResult
            {
                Succeeded = false,
                ErrorMessage = errorMessage
            };
    }
}
