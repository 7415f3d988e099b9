/*
 * Holds the single email address a resend request carries.
 */
namespace Peltebex.Game.Models
{
    public class ResendEmailRequest
    {
        public string Email { get; set; }
    }
}
