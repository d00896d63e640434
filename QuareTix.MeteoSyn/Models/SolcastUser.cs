/*
 * Holds an email, a user id and an API key as strings.
 */
namespace QuareTix.MeteoSyn.Models;

public class SolcastUser
{
    public string Email { get; set;  }
    public string UserId { get; set; }
    public string ApiKey { get; set; }
}
