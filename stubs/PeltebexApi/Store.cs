// Stands in for the Peltebex servers' state: members with hashed passwords, sign-in tokens,
// loyalty cards and their transactions, wallets, favourites and what the servers record (device
// registrations, unsubscribes, password resets, receipts). Everything is kept in memory, starting
// from seed.json. Orders, top-ups and the menu rules are in Store.Orders.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PeltebexApi
{
    public class Account
    {
        public string ProfileId { get; set; }
        public string Email { get; set; }
        public byte[] Salt { get; set; }
        public byte[] PasswordHash { get; set; }
        public bool RegistrationComplete { get; set; }
        public MemberProfile Profile { get; set; }
        public string CardNumber { get; set; }
        public List<JObject> WalletCards { get; set; } = new List<JObject>();
        public List<JObject> Favourites { get; set; } = new List<JObject>();
        public DateTimeOffset FavouritesModified { get; set; } = DateTimeOffset.UtcNow;
    }

    public class Session
    {
        public string Token { get; set; }
        public string ProfileId { get; set; }
        public DateTime ExpiresUtc { get; set; }
    }

    /// <summary>
    /// An error as the envelope carries it: HTTP status, ErrorCode, ErrorDescription and an
    /// optional service-provider code (ErrorDetail) with the item ids it concerns.
    /// </summary>
    public class ApiError : Exception
    {
        public ApiError(int status, int errorCode, string description, string detailCode = null, List<string> itemIds = null)
            : base(description)
        {
            Status = status;
            ErrorCode = errorCode;
            DetailCode = detailCode;
            ItemIds = itemIds;
        }

        public int Status { get; }
        public int ErrorCode { get; }
        public string DetailCode { get; }
        public List<string> ItemIds { get; }

        /// <summary>The answer's Data that goes with the refusal, if any.</summary>
        public object Answer { get; set; }
    }

    public partial class Store
    {
        #region Member variables

        private const int m_Pbkdf2Iterations = 10000;

        private readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Session> m_Sessions = new Dictionary<string, Session>();
        private int m_NextCardNumber = 6000;

        #endregion

        public Store(Seed seed, TimeSpan tokenLifetime)
        {
            Data = seed;
            TokenLifetime = tokenLifetime;
            AppSettingsModified = seed.LastModified;
            LocationsModified = seed.LastModified;
            MenuModified = seed.LastModified;
            OutOfStock = new HashSet<string>(seed.OutOfStock);

            foreach (var card in seed.Cards)
            {
                Cards[card.CardNumber] = card;
            }

            foreach (var seedAccount in seed.Accounts)
            {
                var account = new Account
                {
                    ProfileId = seedAccount.Profile.ProfileID,
                    Email = seedAccount.Profile.Email,
                    RegistrationComplete = seedAccount.RegistrationComplete,
                    Profile = seedAccount.Profile,
                    WalletCards = seedAccount.WalletCards
                };
                SetPassword(account, seedAccount.Password);
                if (seedAccount.Card != null)
                {
                    Cards[seedAccount.Card.CardNumber] = seedAccount.Card;
                    account.CardNumber = seedAccount.Card.CardNumber;
                }
                m_Accounts[account.ProfileId] = account;
            }
        }

        #region Properties

        /// <summary>
        /// One lock for the whole state: every route takes it while it reads or changes anything.
        /// </summary>
        public object Sync { get; } = new object();

        public Seed Data { get; }
        public TimeSpan TokenLifetime { get; set; }
        public DateTimeOffset AppSettingsModified { get; set; }
        public DateTimeOffset LocationsModified { get; set; }
        public DateTimeOffset MenuModified { get; set; }
        public HashSet<string> OutOfStock { get; }
        public Dictionary<string, Card> Cards { get; } = new Dictionary<string, Card>();

        /// <summary>
        /// Password reset requests by RequestRSN (the id the reset e-mail's link carries).
        /// </summary>
        public Dictionary<string, string> ResetRequests { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> TransferTokens { get; } = new Dictionary<string, string>();
        public List<JObject> DeviceRegistrations { get; } = new List<JObject>();
        public List<JObject> Unsubscribes { get; } = new List<JObject>();
        public List<JObject> ReceiptsSent { get; } = new List<JObject>();
        public IEnumerable<Account> Accounts => m_Accounts.Values;

        #endregion

        #region Accounts and tokens

        public Account FindByEmail(string email)
        {
            return m_Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public Account FindAccount(string profileId)
        {
            return profileId != null && m_Accounts.TryGetValue(profileId, out var account) ? account : null;
        }

        public Card CardOf(Account account)
        {
            return account?.CardNumber != null && Cards.TryGetValue(account.CardNumber, out var card) ? card : null;
        }

        public Session IssueToken(Account account)
        {
            var session = new Session
            {
                Token = NewToken(),
                ProfileId = account.ProfileId,
                ExpiresUtc = DateTime.UtcNow.Add(TokenLifetime)
            };
            m_Sessions[session.Token] = session;
            return session;
        }

        /// <summary>
        /// The member a bearer token belongs to; null when the token is unknown or has expired.
        /// </summary>
        public Account Authenticate(string token)
        {
            if (string.IsNullOrEmpty(token) || !m_Sessions.TryGetValue(token, out var session))
            {
                return null;
            }

            if (session.ExpiresUtc <= DateTime.UtcNow)
            {
                m_Sessions.Remove(token);
                return null;
            }

            return FindAccount(session.ProfileId);
        }

        public void Revoke(string token)
        {
            m_Sessions.Remove(token);
        }

        /// <summary>
        /// Makes a token expire now (a test's way to age a sign-in).
        /// </summary>
        public void Expire(string token)
        {
            if (m_Sessions.TryGetValue(token, out var session))
            {
                session.ExpiresUtc = DateTime.UtcNow.AddSeconds(-1);
            }
        }

        public Account Login(string email, string password)
        {
            var account = FindByEmail(email);
            return account != null && CheckPassword(account, password) ? account : null;
        }

        public Account Register(string email, string password, JObject data)
        {
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
            {
                throw new ApiError(400, 24076, "A valid e-mail address is required.");
            }
            if (string.IsNullOrEmpty(password))
            {
                throw new ApiError(400, 25072, "A password is required.");
            }
            if (FindByEmail(email) != null)
            {
                throw new ApiError(409, 22071, "This e-mail address is already registered.");
            }

            var profile = data.ToObject<MemberProfile>();
            profile.ProfileID = Guid.NewGuid().ToString();
            profile.Email = email.Trim();
            var account = new Account { ProfileId = profile.ProfileID, Email = profile.Email, Profile = profile, RegistrationComplete = true };
            SetPassword(account, password);
            account.CardNumber = NewCard().CardNumber;
            m_Accounts[account.ProfileId] = account;
            return account;
        }

        /// <summary>
        /// Completes a profile: the given details are saved and the member gets the card named
        /// (when its access code matches and no one holds it) or a new one.
        /// </summary>
        public void Join(Account account, JObject join)
        {
            var cardNumber = (string)join["CardNumber"];
            if (!string.IsNullOrEmpty(cardNumber))
            {
                if (!Cards.TryGetValue(cardNumber, out var card) || card.AccessCode != (string)join["CardAccessCode"] ||
                    card.CardStatus != "Active" || m_Accounts.Values.Any(a => a.CardNumber == cardNumber && a != account))
                {
                    throw new ApiError(400, 24011, "This card number or access code is not valid.");
                }
                account.CardNumber = cardNumber;
            }
            else if (CardOf(account) == null)
            {
                account.CardNumber = NewCard().CardNumber;
            }

            join.Remove("CardNumber");
            join.Remove("CardAccessCode");
            PatchProfile(account, join);
            account.RegistrationComplete = true;
        }

        /// <summary>
        /// PATCH: each member given with a value replaces the stored one; e-mail and profile id stay.
        /// </summary>
        public void PatchProfile(Account account, JObject patch)
        {
            var profile = JObject.FromObject(account.Profile);
            foreach (var property in patch.Properties().Where(p => p.Value.Type != JTokenType.Null))
            {
                var name = profile.Properties().FirstOrDefault(p => string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase))?.Name;
                if (name != null && name != nameof(MemberProfile.ProfileID) && name != nameof(MemberProfile.Email))
                {
                    profile[name] = property.Value;
                }
            }
            account.Profile = profile.ToObject<MemberProfile>();
        }

        public void ChangePassword(Account account, string oldPassword, string newPassword)
        {
            if (!CheckPassword(account, oldPassword))
            {
                throw new ApiError(400, 25071, "The current password is not correct.");
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new ApiError(400, 25072, "A new password is required.");
            }
            SetPassword(account, newPassword);
        }

        /// <summary>
        /// Records a reset request for a known e-mail; the answer is the same either way.
        /// </summary>
        public string RequestPasswordReset(string email)
        {
            var account = FindByEmail(email);
            if (account == null)
            {
                return null;
            }

            var rsn = Guid.NewGuid().ToString();
            ResetRequests[rsn] = account.ProfileId;
            return rsn;
        }

        public void ResetPassword(string requestRsn, string newPassword)
        {
            if (string.IsNullOrEmpty(requestRsn) || !ResetRequests.TryGetValue(requestRsn, out var profileId) || FindAccount(profileId) == null)
            {
                throw new ApiError(400, 25076, "This password reset link is not valid or has already been used.");
            }
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new ApiError(400, 25072, "A new password is required.");
            }

            SetPassword(FindAccount(profileId), newPassword);
            ResetRequests.Remove(requestRsn);
        }

        public void DeleteAccount(Account account)
        {
            m_Accounts.Remove(account.ProfileId);
            foreach (var token in m_Sessions.Where(s => s.Value.ProfileId == account.ProfileId).Select(s => s.Key).ToList())
            {
                m_Sessions.Remove(token);
            }
        }

        #endregion

        #region Cards

        public Card NewCard()
        {
            var card = new Card
            {
                CardNumber = "6280" + (m_NextCardNumber++).ToString("D8"),
                AccessCode = RandomNumberGenerator.GetInt32(1000, 10000).ToString(),
                JoinDate = DateTime.UtcNow.Date
            };
            Cards[card.CardNumber] = card;
            return card;
        }

        /// <summary>
        /// Moves the whole balance of another card onto the member's; the other card is closed.
        /// </summary>
        public void MergeCard(Account account, string cardNumber, string accessCode)
        {
            var target = CardOf(account);
            if (target == null || string.IsNullOrEmpty(cardNumber) || !Cards.TryGetValue(cardNumber, out var source) ||
                source == target || source.AccessCode != accessCode || source.CardStatus != "Active" ||
                m_Accounts.Values.Any(a => a.CardNumber == cardNumber))
            {
                throw new ApiError(400, 24011, "This card number or access code is not valid.");
            }

            AddTransaction(target, "Adjustment", "Gift Dollars", source.Gift, 0, 0, "Merged from " + source.CardNumber);
            AddTransaction(source, "Adjustment", "Gift Dollars", -source.Gift, 0, 0, "Merged into " + target.CardNumber);
            target.Gift += source.Gift;
            target.Reward += source.Reward;
            source.Gift = 0;
            source.Reward = 0;
            source.CardStatus = "Merged";
        }

        public void ReportLostOrStolen(Account account, string cardNumber)
        {
            var card = CardOf(account);
            if (card == null || card.CardNumber != cardNumber)
            {
                throw new ApiError(400, 24011, "This card number is not valid.");
            }
            card.CardStatus = "LostOrStolen";
        }

        public void AddTransaction(Card card, string type, string subType, decimal gift, decimal reward, decimal sale, string campaign = null, string storeId = null, string storeName = null)
        {
            card.Transactions.Insert(0, new JObject
            {
                ["TransactionID"] = Guid.NewGuid().ToString("N").Substring(0, 12),
                ["TransactionDate"] = DateTime.Now,
                ["TransactionType"] = type,
                ["TransactionSubType"] = subType,
                ["GiftDollars"] = gift,
                ["RewardDollars"] = reward,
                ["SaleValue"] = sale,
                ["CampaignName"] = campaign,
                ["StoreID"] = storeId,
                ["StoreName"] = storeName
            });
        }

        #endregion

        #region Helpers

        public static string NewToken()
        {
            return Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        public static string Sha256Hex(string value)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty))).ToLowerInvariant();
        }

        private static void SetPassword(Account account, string password)
        {
            account.Salt = RandomNumberGenerator.GetBytes(16);
            account.PasswordHash = Hash(password, account.Salt);
        }

        private static bool CheckPassword(Account account, string password)
        {
            return password != null && CryptographicOperations.FixedTimeEquals(Hash(password, account.Salt), account.PasswordHash);
        }

        private static byte[] Hash(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password, salt, m_Pbkdf2Iterations, HashAlgorithmName.SHA256, 32);
        }

        #endregion
    }
}
