/*
 * Defines the serializable data shapes for a token-based game: token counts, tokens at each stage
 * of play, prizes, responses to point-of-sale and order token requests, and the promotion receipts
 * those responses carry. Members tagged DataMember are written by data contract serialization;
 * those tagged IgnoreDataMember stay on the in-memory object only. Tokens form an inheritance
 * chain, so a completed token also carries the in-play and base token fields. The point-of-sale
 * receipt types have copy constructors that build fresh section objects rather than sharing the
 * template's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Game.Models
{
    [DataContract]
    [Serializable]
    public class AvailableGameTokens
    {
        [DataMember] public int TokensAvailable { get; set; }
    }

    [DataContract]
    [Serializable]
    public class GameToken
    {
        [DataMember] public string TokenId { get; set; }
        [DataMember] public string TokenCode { get; set; }
    }

    /// <summary>
    /// Adds the game outcome to a base token; CompletedGameToken extends this class again, so it
    /// inherits these two fields as well.
    /// </summary>
    [DataContract]
    [Serializable]
    public class InPlayGameToken: GameToken
    {
        [DataMember] public bool IsWinner { get; set; }
        [DataMember] public int TokensRemaining { get; set; }
    }

    [DataContract]
    [Serializable]
    public class CompletedGameToken: InPlayGameToken
    {
        [DataMember] public GameTokenPrize PrizeDetails { get; set; }
    }

    [DataContract]
    [Serializable]
    public class GameTokenPrize
    {
        [DataMember] public string PrizeName { get; set; }
        [DataMember] public string PrizeCode { get; set; }
        [DataMember] public string PrizeTier { get; set; }
        /// <summary>
        /// The four fields from here down are marked IgnoreDataMember, so a serialized prize
        /// carries only its name, code and tier.
        /// </summary>
        [IgnoreDataMember] public string EmailTemplateID { get; set; }
        [IgnoreDataMember] public string VoucherCode { get; set; }
        [IgnoreDataMember] public Guid CampaignListRSN { get; set; }
        [IgnoreDataMember] public DateTimeOffset ExpiresOn { get; set; }
    }

    [DataContract]
    [Serializable]
    public class PosGameTokenOrderResponse
    {
        [DataMember] public bool OrderQualified { get; set; }
        [DataMember] public int TokensAllocated { get; set; }
        /// <summary>
        /// Starts as an empty list on an object built with new, so callers can add receipts without
        /// a null check.
        /// </summary>
        [DataMember] public List<PosPromotionReceipt> PromotionReceipts { get; set; } = new List<PosPromotionReceipt>();
    }

    [DataContract]
    [Serializable]
    public class OrderGameTokenOrderResponse
    {
        [DataMember] public bool OrderQualified { get; set; }
        [DataMember] public int TokensAllocated { get; set; }

        [DataMember]
        public List<OrderPromotionReceipt> PromotionReceipts { get; set; } = new List<OrderPromotionReceipt>();
    }

    [DataContract]
    [Serializable]
    public class GameTokenClaimResponse
    {
        [DataMember] public List<GameToken> Tokens { get; set; } = new List<GameToken>();

        /// <summary>
        /// Marked IgnoreDataMember, so the automatic offer never appears in the serialized claim
        /// response, only the token list does.
        /// </summary>
        [IgnoreDataMember]
        public GameTokenPrize AutomaticOffer { get; set; }
    }

    [DataContract]
    [Serializable]
    public class PosPromotionReceipt
    {
        [DataMember] public string QRCode { get; set; }
        [DataMember] public PromotionReceiptSection QRCodeLabel { get; set; }
        [DataMember] public PromotionReceiptSection Title { get; set; }
        [DataMember] public PromotionReceiptSection Header { get; set; }
        [DataMember] public PromotionReceiptSection Footer { get; set; }

        /// <summary>
        /// Fills all four sections with empty instances so callers can set their fields directly;
        /// QRCode is left null.
        /// </summary>
        public PosPromotionReceipt()
        {
            QRCodeLabel = new PromotionReceiptSection();
            Title = new PromotionReceiptSection();
            Header = new PromotionReceiptSection();
            Footer = new PromotionReceiptSection();
        }

        /// <summary>
        /// Copies QRCode and builds new section objects, so edits to the copy's sections leave the
        /// template unchanged; a null template gives the same result as the parameterless
        /// constructor.
        /// </summary>
        public PosPromotionReceipt(PosPromotionReceipt Template)
        {
            if (Template != null)
            {
                QRCode = Template.QRCode;
                // A null section on the template still yields an empty section here, because the
                // section copy constructor tolerates null.
                QRCodeLabel = new PromotionReceiptSection(Template.QRCodeLabel);
                Title = new PromotionReceiptSection(Template.Title);
                Header = new PromotionReceiptSection(Template.Header);
                Footer = new PromotionReceiptSection(Template.Footer);
            }
            else
            {
                QRCodeLabel = new PromotionReceiptSection();
                Title = new PromotionReceiptSection();
                Header = new PromotionReceiptSection();
                Footer = new PromotionReceiptSection();
            }
        }
    }

    [DataContract]
    [Serializable]
    public class PromotionReceiptSection
    {
        [DataMember] public int FontSize { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public bool Bold { get; set; }
        /// <summary>
        /// Marked IgnoreDataMember, so the printing rule is not part of the serialized section.
        /// </summary>
        [IgnoreDataMember] public PrintOnReceipt PrintOnReceipt { get; set; }

        public PromotionReceiptSection()
        {
        }

        /// <summary>
        /// Copies only FontSize, Text and Bold; PrintOnReceipt is not copied, so the new section
        /// keeps the enum's default value, Always (0). A null template leaves an empty section.
        /// </summary>
        public PromotionReceiptSection(PromotionReceiptSection Template)
        {
            if (Template != null)
            {
                FontSize = Template.FontSize;
                Text = Template.Text;
                Bold = Template.Bold;
            }
        }
    }

    /// <summary>
    /// Unlike the point-of-sale receipt types, this class and its section type carry no
    /// DataContract or DataMember attributes.
    /// </summary>
    public class OrderPromotionReceipt
    {
        public bool CutBefore { get; set; }

        public int WhenToPrint { get; set; }
        public int WhenToShowPreview { get; set; }

        public List<OrderPromotionReceiptSection> LineItems { get; set; } = new List<OrderPromotionReceiptSection>();
    }

    public class OrderPromotionReceiptSection
    {
        public int ContentType { get; set; }
        public string Content { get; set; }
        public int PrintSize { get; set; }
        public int Alignment { get; set; }
        public bool StrikeOut { get; set; }
        public bool UnderLine { get; set; }
        public bool Bold { get; set; }

        /// <summary>
        /// Has no IgnoreDataMember attribute, unlike the PrintOnReceipt property on
        /// PromotionReceiptSection.
        /// </summary>
        public PrintOnReceipt PrintOnReceipt { get; set; }
    }
}
