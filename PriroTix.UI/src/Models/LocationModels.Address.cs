namespace PriroTix.UI.Models
{
    public class Location
    {
        /// <summary>
        /// Unique identifier for the restaurant
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        public Address Address { get; set; }
    }

    public class Address
    {
        /// <summary>
        /// Address line 1
        /// </summary>
        public string Line1 { get; set; }
        /// <summary>
        /// Address line 2
        /// </summary>
        public string Line2 { get; set; }
        /// <summary>
        /// Address line 3
        /// </summary>
        public string Line3 { get; set; }
        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// State
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// Post code
        /// </summary>
        public string PostCode { get; set; }
        /// <summary>
        /// Longitude
        /// </summary>
        public double? Longitude { get; set; }
        /// <summary>
        /// Latitude
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// Lines 1 to 3 are added only when non-empty, each followed by ", "; City, State and
        /// PostCode are always added, so missing values leave empty slots like "1 Main St, , IL,
        /// 12345".
        /// </summary>
        public override string ToString()
        {
            string address = string.Empty;
            if(!string.IsNullOrEmpty(this.Line1))
            {
                address = address + this.Line1 + ", ";
            }
            if (!string.IsNullOrEmpty(this.Line2))
            {
                address = address + this.Line2 + ", ";
            }
            if (!string.IsNullOrEmpty(this.Line3))
            {
                address = address + this.Line3 + ", ";
            }

            address = address + this.City + ", " + this.State + ", " + this.PostCode;


            return address;
        }

    }
}
