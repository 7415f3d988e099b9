/*
 * Data contracts for a corporate gift card purchase. CorporateGiftCardOrderRequestData wraps the
 * order together with the order's source, platform and an optional profile id.
 * CorporateGiftCardOrder holds the customer, recipient, billing details, payment type, card items
 * and consent flags. The billing details inherit every customer member and add organisation name,
 * tax number and postal address.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class CorporateGiftCardOrder
    {
        [DataMember]
        public GiftCardCustomerDetails Customer { get; set; }
        [DataMember]
        public GiftCardCustomerDetails Recipient { get; set; }
        [DataMember]
        public CorporateGiftCardBillingDetails Billing { get; set; }
        [DataMember]
        public CorporateGiftCardPaymentType PaymentType { get; set; }
        [DataMember]
        public List<CorporateGiftCardDetails> Items { get; set; }
        [DataMember]
        public bool TermsAndConditionsAgreed { get; set; }
        /// <summary>
        /// Both consent flags are plain bools, so a value absent from the payload arrives as false.
        /// </summary>
        [DataMember]
        public bool RecipientConsentConfirmed { get; set; }
        [DataMember]
        public string GiftCardFilePassword { get; set; }

        //For optional purchase order - (PO)
        [DataMember]
        public string PurchaseOrderNumber { get; set; }
    }

    [Serializable]
    [DataContract]
    public class CorporateGiftCardBillingDetails : GiftCardCustomerDetails
    {
        [DataMember]
        public string OrganizationName { get; set; }
        [DataMember]
        public string TaxNumber { get; set; }
        [DataMember]
        public Address PostalAddress { get; set; }
    }

    [Serializable]
    [DataContract]
    public class CorporateGiftCardOrderRequestData
    {
        /// <summary>
        /// EmitDefaultValue = false leaves ProfileId out of the serialized output while it is null,
        /// so guest requests carry no profile field.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ProfileId { get; set; } // This is required if the order is being authenticated. Not to be supplied for guest orders

        [DataMember]
        public OrderSource Source { get; set; }

        [DataMember]
        public OrderPlatform Platform { get; set; }

        [DataMember]
        public CorporateGiftCardOrder Order { get; set; }
    }
}
