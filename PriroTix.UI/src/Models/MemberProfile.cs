using System;
using System.Collections.Generic;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// The member's base profile as the profile service reads and updates it. The opt-ins and
    /// gender are nullable because a profile may not carry them yet.
    /// </summary>
    public class MemberProfile
    {
        public string ProfileID { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public Gender? Gender { get; set; }

        public string PhoneNumber { get; set; }

        public string MobileNumber { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public bool? EmailOptIn { get; set; }

        public bool? SMSOptIn { get; set; }

        public bool? PushOptIn { get; set; }

        public List<MemberProfileDevice> Devices { get; set; }
    }

    /// <summary>
    /// Completes a registration: the profile plus the card to join, if the member has one.
    /// </summary>
    public class Join : MemberProfile
    {
        public string CardNumber { get; set; }

        public string CardAccessCode { get; set; }
    }

    /// <summary>
    /// Profile part of a new registration; it travels with the RegisterCredentials in one body.
    /// </summary>
    public class RegisterAndJoinData
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime DateOfBirth { get; set; }

        public string PhoneNumber { get; set; }

        public string MobileNumber { get; set; }

        public string Country { get; set; }

        public bool EmailOptIn { get; set; }

        public bool SMSOptIn { get; set; }

        public bool PushOptIn { get; set; }
    }
}
