// Stands in for the Peltebex servers' data: the shape of seed.json, the stand-in's starting
// state. The menu, restaurants and app settings use the model parts' own classes (their JSON
// attributes give the names); the rest mirrors what the app's classes read.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peltebex.NornenorSettings.Models;
using Peltebex.Order.Models;

namespace PeltebexApi
{
    /// <summary>
    /// seed.json as read at start. Unknown members are refused, so a misspelt name fails loudly.
    /// </summary>
    public class Seed
    {
        public string About { get; set; }
        public string TransferTokenTrustId { get; set; }

        /// <summary>
        /// The country code whose telephony rules apply to numbers given without one.
        /// </summary>
        public string CountryCode { get; set; }
        public DateTimeOffset LastModified { get; set; }
        public ApplicationSettingsResponse AppSettings { get; set; }
        public LocationMenu Menu { get; set; }
        public List<string> OutOfStock { get; set; } = new List<string>();
        public List<SeedCombo> Combos { get; set; } = new List<SeedCombo>();
        public List<LocationSummary> Restaurants { get; set; } = new List<LocationSummary>();
        public List<JObject> Vouchers { get; set; } = new List<JObject>();
        public List<SeedAccount> Accounts { get; set; } = new List<SeedAccount>();
        public List<Card> Cards { get; set; } = new List<Card>();
        public List<SeedAddress> Addresses { get; set; } = new List<SeedAddress>();

        /// <summary>
        /// Reads the file at <paramref name="path"/>, or the seed.json built into this program.
        /// </summary>
        public static Seed Load(string path)
        {
            string json;
            if (!string.IsNullOrEmpty(path))
            {
                json = File.ReadAllText(path);
            }
            else
            {
                using (var stream = typeof(Seed).Assembly.GetManifestResourceStream("PeltebexApi.seed.json"))
                using (var reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                }
            }

            var settings = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error };
            return JsonConvert.DeserializeObject<Seed>(json, settings);
        }
    }

    /// <summary>
    /// A meal deal offered with the listed builds, and its choice steps in order.
    /// </summary>
    public class SeedCombo
    {
        public MenuComboPromotion Promotion { get; set; }
        public decimal BundledPrice { get; set; }
        public List<string> Builds { get; set; } = new List<string>();
        public List<MenuComboChoice> Choices { get; set; } = new List<MenuComboChoice>();
    }

    public class SeedAccount
    {
        public string Password { get; set; }
        public bool RegistrationComplete { get; set; }
        public MemberProfile Profile { get; set; }
        public Card Card { get; set; }
        public List<JObject> WalletCards { get; set; } = new List<JObject>();
    }

    /// <summary>
    /// One entry of the address list the place search runs over.
    /// </summary>
    public class SeedAddress
    {
        public string PlaceId { get; set; }
        public string StreetNumber { get; set; }
        public string Route { get; set; }
        public string Locality { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string CountryName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        [JsonIgnore]
        public string MainText => $"{StreetNumber} {Route}";

        [JsonIgnore]
        public string SecondaryText => $"{Locality} {State} {PostCode}, {CountryName}";

        [JsonIgnore]
        public string Description => $"{MainText}, {SecondaryText}";
    }

    /// <summary>
    /// The member profile as the app's MemberProfile reads and writes it.
    /// </summary>
    public class MemberProfile
    {
        public string ProfileID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string PhoneNumber { get; set; }
        public string MobileNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public bool? EmailOptIn { get; set; }
        public bool? SMSOptIn { get; set; }
        public bool? PushOptIn { get; set; }
        public List<JObject> Devices { get; set; } = new List<JObject>();
    }

    /// <summary>
    /// A loyalty card: gift dollars (topped up, spent as NornenorGift) and reward dollars (spent
    /// as NornenorCredits), with its transactions newest first.
    /// </summary>
    public class Card
    {
        public string CardNumber { get; set; }
        public string AccessCode { get; set; }
        public string CardStatus { get; set; } = "Active";
        public decimal Gift { get; set; }
        public decimal Reward { get; set; }
        public DateTime? JoinDate { get; set; }
        public List<JObject> Transactions { get; set; } = new List<JObject>();
    }
}
