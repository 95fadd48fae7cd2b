/*
 * Username and password, both Required, so null or empty values fail validation.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.PersonalPrint.Service.Shared;

public class Credentials
{
    [Required] public string Username { get; set; }

    [Required] public string Password { get; set; }
}
