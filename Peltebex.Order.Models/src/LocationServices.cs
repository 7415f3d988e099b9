/*
 * Data contracts for restaurant locations and the responses built from them, plus the rules that
 * decide when a location is open or delivering. A location's schedule lives in its weekly pickup
 * and delivery span lists and its dated holiday overrides. LocationSummary turns a moment into the
 * store's local time through its TimeZone. GetOperatingHours or GetDeliveryHours then picks the
 * span list for that local day, and the list-based GetOperatingHour chooses the span that contains
 * the time or, on request, the next one to open. The time zone, coordinates, geohash and today's
 * span lists are cached lazily on the instance, and most time methods turn exceptions into null.
 */
namespace Peltebex.Order.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Simplicity.Internationalization;
    using Peltebex.Order.Models.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Json.NET date converter that fixes the text layout for every date it writes and reads.
    /// </summary>
    public class DateTimeOffsetFormatConverter : IsoDateTimeConverter
    {
        public DateTimeOffsetFormatConverter()
        {
            // The literal T joins date and time and zzz writes the offset as +hh:mm, so 14:05:09
            // at UTC+2 ends in T14:05:09+02:00; fractional seconds are not written.
            this.DateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";
        }
    }

    /// <summary>
    /// Adds City and PostCode, read through Address. They carry no DataMember attribute, so
    /// data-contract serialization leaves them out and they are always derived on read.
    /// </summary>
    [Serializable]
    [DataContract]
    public class LocationDetail : LocationSummary
    {
        /// <summary>
        /// Returns an empty string only when Address is null; an Address whose PostCode is unset
        /// yields null.
        /// </summary>
        public string PostCode
        {
            get
            {
                if (Address != null)
                {
                    return Address.PostCode;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same rule as PostCode: an empty string only when Address itself is missing.
        /// </summary>
        public string City
        {
            get
            {
                if (Address != null)
                {
                    return Address.City;
                }

                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Location detail with an offer flag, which is false until set.
    /// </summary>
    [Serializable]
    [DataContract]
    public class VoucherLocationDetail : LocationDetail
    {
        [DataMember]
        public bool IsOfferAvailable { get; set; }
    }

    /// <summary>
    /// Location detail paired with its distance from a search point; Distance is null until
    /// assigned.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GeoLocationDetail : LocationDetail
    {
        [DataMember]
        public LocationDistance Distance { get; set; }
    }

    /// <summary>
    /// Locations has no initializer, so it is null until set or deserialized.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GeoLocationCollection
    {
        [DataMember]
        public List<GeoLocationDetail> Locations { get; set; }
    }

    /// <summary>
    /// GetOperatingHours and GetDeliveryHours check HolidayHours before they fall back to either
    /// weekly schedule.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class Locationhours
    {
        /// <summary>
        /// The initializers run only when a constructor runs; DataContractSerializer creates
        /// objects without calling one, so absent members can still arrive as null, which the null
        /// checks in LocationSummary allow for.
        /// </summary>
        [DataMember()]
        public Restaurantoperatinghours RestaurantOperatingHours { get; set; } = new Restaurantoperatinghours();
        [DataMember()]
        public Restaurantoperatinghours SelfDeliveryOperatingHours { get; set; } = new Restaurantoperatinghours();
        [DataMember()]
        public List<Holidayhour> HolidayHours { get; set; } = new List<Holidayhour>();
    }

    /// <summary>
    /// One list per weekday, and a day may hold several spans. An empty list matches nothing, so
    /// the location counts as closed all that day.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class Restaurantoperatinghours
    {
        [DataMember()]
        public List<OperatingHour> Monday { get; set; } = new List<OperatingHour>();

        [DataMember()]
        public List<OperatingHour> Tuesday { get; set; } = new List<OperatingHour>();

        [DataMember()]
        public List<OperatingHour> Wednesday { get; set; } = new List<OperatingHour>();

        [DataMember()]
        public List<OperatingHour> Thursday { get; set; } = new List<OperatingHour>();

        [DataMember()]
        public List<OperatingHour> Friday { get; set; } = new List<OperatingHour>();

        [DataMember()]
        public List<OperatingHour> Saturday { get; set; } = new List<OperatingHour>();

        [DataMember()]
        public List<OperatingHour> Sunday { get; set; } = new List<OperatingHour>();
    }

    [DataContract()]
    [Serializable()]
    public class Holidayhour
    {
        /// <summary>
        /// Compared for exact equality with the store-local date at midnight, so a Date that
        /// carries a time part never matches.
        /// </summary>
        [DataMember()]
        public System.DateTime Date { get; set; }

        /// <summary>
        /// In GetOperatingHours this replaces the weekday spans for the date, and an empty list
        /// means closed all day. GetDeliveryHours uses only its first entry, to clamp the delivery
        /// spans.
        /// </summary>
        [DataMember()]
        public List<OperatingHour> Hours { get; set; } = new List<OperatingHour>();
    }

    /// <summary>
    /// Times of day measured from store-local midnight. A span without Open is skipped when
    /// matching, and a span without Close counts as open from Open to the end of the day.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OperatingHour
    {
        [DataMember]
        public TimeSpan? Open { get; set; }

        [DataMember]
        public TimeSpan? Close { get; set; }
    }

    /// <summary>
    /// Copy of a span tagged with the weekday it was found on, so callers of the delivery-window
    /// methods can tell today's window from a later day's.
    /// </summary>
    public class DeliveryOperatingHour : OperatingHour
    {
        public DeliveryOperatingHour() { }
        /// <summary>
        /// Copies both values, so later edits to the source span or the schedule don't reach this
        /// instance. Every caller in this file passes a non-null span.
        /// </summary>
        public DeliveryOperatingHour(OperatingHour operatingHours, DayOfWeek dayOfWeek)
        {
            this.DayOfWeek = dayOfWeek;
            this.Open = operatingHours.Open;
            this.Close = operatingHours.Close;
        }
        public DayOfWeek DayOfWeek { get; set; }
    }

    /// <summary>
    /// A distance value paired with its unit; nothing here converts between units.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class LocationDistance
    {
        [DataMember()]
        public decimal Distance { get; set; }

        [DataMember()]
        public DistanceUnits DistanceUnits { get; set; }
    }

    /// <summary>
    /// IsOnline is nullable, so a response can leave it unset while IsOpen always holds a value.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class LocationStatusResponse
    {
        [DataMember()]
        public bool IsOpen { get; set; }

        [DataMember()]
        public bool? IsOnline { get; set; }
    }

    /// <summary>
    /// With ItemNullValueHandling.Ignore, Json.NET leaves out any member that is null, so a
    /// response can drop IsPhoneNumberValid, IsOnline, OrderType or AvailableTimes; IsOpen is a
    /// plain bool and is always written.
    /// </summary>
    [DataContract()]
    [Serializable()]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class LocationAvailableTimesResponse
    {
        [DataMember()]
        public bool? IsPhoneNumberValid { get; set; }
        [DataMember()]
        public bool? IsOnline { get; set; }
        [DataMember()]
        public bool IsOpen { get; set; }
        [DataMember()]
        public OrderCategory? OrderType { get; set; }
        [DataMember()]
        public List<DateTime> AvailableTimes { get; set; }
    }


    public class ValidatePhoneResponse
    {
        [DataMember()]
        public bool IsPhoneNumberValid { get; set; }
    }

    [DataContract()]
    [Serializable()]
    public class LocationSummaryData
    {
        [DataMember()]
        public LocationSummary[] Locations { get; set; }

        /// <summary>
        /// Hands the Locations array, the search point and the range to GeoLocator.FindLocations;
        /// the range unit is kilometres unless one is given.
        /// </summary>
        public List<LocationSummary> FindLocations(double latitude, double longitude, double range, DistanceUnits rangeUnits = DistanceUnits.Kilometers)
        {
            return GeoLocator.FindLocations<LocationSummary>(this.Locations, latitude, longitude, range, rangeUnits);
        }
    }

    /// <summary>
    /// Serializable store record that also computes open status, opening windows, delivery windows
    /// and distances from its own data. Every schedule question passes through GetOperatingHours or
    /// GetDeliveryHours to pick a span list and then through the list-based GetOperatingHour to
    /// pick a span.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class LocationSummary : ILocatable
    {
        [DataMember()]
        public string Id { get; set; }

        [DataMember()]
        public Address Address { get; set; }

        [DataMember()]
        public double? Longitude { get; set; }

        [DataMember()]
        public double? Latitude { get; set; }

        [DataMember()]
        public Locationhours LocationHours { get; set; } = new Locationhours();

        [DataMember()]
        public string TimeZone { get; set; }

        [DataMember()]
        public string TelephoneNumber { get; set; }

        [DataMember()]
        public string CountryDialingCode { get; set; }

        /// <summary>
        /// Per-day caches behind TodaysOperatingHours and TodaysDeliveryHours. Each list is paired
        /// with the store-local date it was built for and is rebuilt once that date differs.
        /// </summary>
        private DateTimeOffset? m_Today = null;
        private List<Models.OperatingHour> m_TodaysOperatingHours = null;
        private List<Models.OperatingHour> m_TodaysDeliveryHours = null;
        private DateTimeOffset? m_DeliveryToday = null;

        /// <summary>
        /// Every flag on a new Features is false.
        /// </summary>
        [DataMember()]
        public Features Features { get; set; } = new Features();

        [DataMember()]
        public LocationDeliveryFees DeliveryFees { get; set; } = new LocationDeliveryFees();

        /// <summary>
        /// Backing value for GeoHash. An assigned value is kept as is; the getter computes one only
        /// while it is null or empty.
        /// </summary>
        private string m_GeoHash = null;
        [DataMember()]
        public string GeoHash
        {
            // Computed once from Latitude and Longitude with precision argument 9 and cached. When
            // either coordinate is missing it stays null and is tried again on the next read.
            get
            {
                if (string.IsNullOrEmpty(m_GeoHash))
                {
                    if (Latitude.HasValue && Longitude.HasValue)
                    {
                        m_GeoHash = Models.GeoHash.Encode(Latitude.Value, Longitude.Value, 9);
                    }
                }

                return m_GeoHash;
            }
            set
            {
                m_GeoHash = value;
            }
        }

        /// <summary>
        /// Shared by the ILocatable property and GetDistanceTo. Once built, later changes to
        /// Latitude or Longitude are not picked up.
        /// </summary>
        private GeoCoordinate m_locationGeo = null;
        /// <summary>
        /// Explicit interface member, reachable only through an ILocatable reference; null while
        /// either coordinate is missing.
        /// </summary>
        GeoCoordinate ILocatable.GeoCoordinate
        {
            get
            {
                if (m_locationGeo == null)
                {
                    if (Latitude.HasValue && Longitude.HasValue)
                    {
                        m_locationGeo = new GeoCoordinate(Latitude.Value, Longitude.Value);
                    }
                }

                return m_locationGeo;
            }
        }

        /// <summary>
        /// Filled on first use by LocationTimeZone. Changing TimeZone afterwards does not replace
        /// the cached zone.
        /// </summary>
        private TimeZoneInfo m_LocationTimeZone = null;

        /// <summary>
        /// True only when the current store-local time falls inside one of today's spans, both ends
        /// included. A span that opens later today does not count.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return GetOperatingHour(TodaysOperatingHours, LocationTimeNow, false) != null;
            }
        }
        /// <summary>
        /// The span that is open right now, or null; a span that opens later is not returned.
        /// </summary>
        public OperatingHour OperatingHours
        {
            get
            {
                return GetOperatingHour(TodaysOperatingHours, LocationTimeNow, false);
            }
        }

        /// <summary>
        /// The DateTime converts implicitly to DateTimeOffset: a Utc value gets offset zero, and a
        /// Local or Unspecified value gets the machine's local offset. That instant is then
        /// converted to store time.
        /// </summary>
        public OperatingHour GetOperatingHour(DateTime forDate)
        {
            return GetOperatingHour((DateTimeOffset)forDate, false);
        }
        /// <summary>
        /// Returns the schedule's own list object and not a copy, so a caller that edits it changes
        /// the cached list and the location's schedule.
        /// </summary>
        public List<OperatingHour> TodaysOperatingHours
        {
            get
            {
                DateTimeOffset locationTimeNow = LocationTimeNow;
                // The hours list is cached per store-local calendar day. TodaysDeliveryHours keeps
                // its own day marker, so each list is refreshed on its own.
                if (m_TodaysOperatingHours != null && m_Today.GetValueOrDefault().Date == locationTimeNow.Date) return m_TodaysOperatingHours;

                // Only the date is kept, so later calls on the same store-local day return this
                // list even if LocationHours is replaced in between.
                m_Today = locationTimeNow.Date;
                return m_TodaysOperatingHours = GetOperatingHours(locationTimeNow);
            }
        }
        /// <summary>
        /// The span open now, or else today's earliest span still to open; null after the day's
        /// last span has closed or on any exception.
        /// </summary>
        public OperatingHour TodaysCurrentOrNextOperatingWindow
        {
            get
            {
                OperatingHour returnValue;
                try
                {
                    List<OperatingHour> opHours = TodaysOperatingHours;
                    returnValue = GetOperatingHour(opHours, LocationTimeNow, true);
                }
                catch
                {
                    returnValue = null;
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Delivery spans for today, clamped to a matching holiday's first span, cached under its
        /// own day marker m_DeliveryToday.
        /// </summary>
        public List<OperatingHour> TodaysDeliveryHours
        {
            get
            {
                DateTimeOffset locationTimeNow = LocationTimeNow;
                if (m_TodaysDeliveryHours != null && m_DeliveryToday.GetValueOrDefault().Date == locationTimeNow.Date) return m_TodaysDeliveryHours;

                m_DeliveryToday = locationTimeNow.Date;
                return m_TodaysDeliveryHours = GetDeliveryHours(locationTimeNow);
            }
        }
        public DeliveryOperatingHour TodaysCurrentOrNextDeliveryWindow
        {
            get
            {
                DeliveryOperatingHour returnValue = null;
                try
                {
                    DateTimeOffset opDate = LocationTimeNow;
                    List<OperatingHour> opHours = TodaysDeliveryHours;
                    OperatingHour opHours2 = GetOperatingHour(opHours, opDate, true);
                    if (opHours2 == null)
                    {
                        // The fallback only looks at tomorrow. Tomorrow's midnight keeps the
                        // store's current offset. GetNextDeliveryWindow searches up to six more
                        // days instead.
                        opDate = new DateTimeOffset(opDate.Date.AddDays(1), opDate.Offset);
                        opHours = GetDeliveryHours(opDate);
                        opHours2 = GetOperatingHour(opHours, opDate, true);
                    }
                    if (opHours2 != null)
                    {
                        // DayOfWeek comes from opDate, so a window found through the fallback is
                        // tagged with tomorrow's weekday.
                        returnValue = new DeliveryOperatingHour(opHours2, opDate.DayOfWeek);
                    }
                }
                catch
                {
                    returnValue = null;
                }
                return returnValue;
            }
        }
        public DeliveryOperatingHour CurrentOrNextDeliveryWindow
        {
            get
            {
                // LocationTimeNow already carries the store's offset, so the day boundaries used
                // by GetNextDeliveryWindow line up with store-local midnight.
                return GetNextDeliveryWindow(LocationTimeNow);
            }
        }

        /// <summary>
        /// fromDate's time of day is compared with spans as given, while the weekday is taken after
        /// converting to store time, so pass a value already in the store's offset. Returns null
        /// when no span is found in the seven days checked.
        /// </summary>
        public DeliveryOperatingHour GetNextDeliveryWindow(DateTimeOffset fromDate)
        {
            DeliveryOperatingHour returnValue = null;
            OperatingHour operatingHours = null;
            List<OperatingHour> opDeliveryHours = GetDeliveryHours(fromDate);
            if (opDeliveryHours != null)
            {
                operatingHours = GetOperatingHour(opDeliveryHours, fromDate, true);
            }

            if (operatingHours != null)
            {
                returnValue = new DeliveryOperatingHour(operatingHours, fromDate.DayOfWeek);
            }
            else
            {
                //Looks at the next seven days
                DateTimeOffset nextDate = new DateTimeOffset(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0, fromDate.Offset);
                // Each later day is tested at 00:00 with the next span allowed. If fromDate is
                // Monday 22:00, Monday's span is 11:00–21:00 and Tuesday's is 11:00–14:00, then
                // Monday yields nothing and Tuesday 11:00–14:00 is returned tagged Tuesday.
                for (int i = 1; i <= 6; i++)
                {
                    DateTimeOffset thisDate = nextDate.AddDays(i);
                    opDeliveryHours = GetDeliveryHours(thisDate);
                    if (opDeliveryHours != null)
                    {
                        operatingHours = GetOperatingHour(opDeliveryHours, thisDate, true);
                        if (operatingHours != null)
                        {
                            returnValue = new DeliveryOperatingHour(operatingHours, thisDate.DayOfWeek);
                            break;
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Since this is used to return Self Delivery Times, we don't care when it ends, only if it has started.
        /// </summary>
        public DeliveryOperatingHour GetSelfDeliveryWindow(DateTimeOffset forDate)
        {
            DeliveryOperatingHour returnValue = null;
            OperatingHour operatingHours = null;
            // Only forDate's own day is examined. Once that day's last span has closed the result
            // is null, with no look-ahead as in GetNextDeliveryWindow.
            List<OperatingHour> opDeliveryHours = GetDeliveryHours(forDate);
            if (opDeliveryHours != null)
            {
                //We use Include next operating hour here so that we don't return invalid hours if we've closed for the day.
                operatingHours = GetOperatingHour(opDeliveryHours, forDate, true);
            }

            if (operatingHours != null)
            {
                returnValue = new DeliveryOperatingHour(operatingHours, forDate.DayOfWeek);
            }
            return returnValue;
        }

        public DateTimeOffset GetLocationTime(DateTimeOffset localTime)
        {
            // Same instant expressed in the store's offset, for example 10:00+00:00 becomes
            // 12:00+02:00 for a store at UTC+2.
            return TimeZoneInfo.ConvertTime(localTime, LocationTimeZone);
        }
        public DateTimeOffset GetLocationTime(DateTime localTime)
        {
            // ConvertTime treats an Unspecified DateTime as machine-local. Its result has
            // Unspecified kind unless the target zone is Local or UTC, and the implicit conversion
            // to DateTimeOffset then attaches the machine's offset to the store's wall-clock time.
            return TimeZoneInfo.ConvertTime(localTime, LocationTimeZone);
        }

        public bool IsOpenAt(DateTime dt)
        {
            // Resolves to GetOperatingHour(DateTimeOffset, bool) through the implicit DateTime
            // conversion, so the time is converted into store time before matching.
            return GetOperatingHour(dt, false) != null;
        }
        public bool IsOpenAt(DateTimeOffset dt)
        {
            //We cant compare if a DateTimeOffset would be open at during the day because it doesn't know we are converting the location to its local time
            return GetOperatingHourForRestaurantDate(dt, false) != null;
        }
        public bool IsOpenOn(DateTimeOffset dt)
        {
            // Also true when a span opens later on that day, because the next span is allowed.
            return GetOperatingHourForRestaurantDate(dt, true) != null;
        }

        private TimeZoneInfo LocationTimeZone
        {
            get
            {
                // Resolved from the TimeZone string through TimeZoneConverter on first use, then
                // cached for the life of the instance.
                if (m_LocationTimeZone == null) m_LocationTimeZone = TimeZoneConverter.GetTimeZoneInfoFromIanaTimeZone(TimeZone);
                return m_LocationTimeZone;
            }
        }
        private DateTimeOffset LocationTimeNow
        {
            get
            {
                // Read afresh on every access, so a member that reads it twice can see two
                // different instants.
                return TimeZoneInfo.ConvertTime(DateTimeOffset.Now, LocationTimeZone);
            }
        }

        /// <summary>
        /// Returns null when TimeZone is empty or anything throws.
        /// </summary>
        public OperatingHour GetOperatingHour(DateTimeOffset forDate, bool includeNextOperatingHour)
        {
            OperatingHour opHours = null;
            OperatingHour secondaryAvailibility = null;
            try
            {
                if (!string.IsNullOrEmpty(TimeZone))
                {
                    // The instant is kept and only the offset changes. For a store at UTC+2,
                    // 10:00+00:00 becomes 12:00+02:00 and is matched as 12:00.
                    DateTimeOffset locationTimeNow = TimeZoneInfo.ConvertTime(forDate, LocationTimeZone);
                    List<OperatingHour> restaurantsOperatingHours = GetOperatingHours(forDate);
                    opHours = GetOperatingHour(restaurantsOperatingHours, locationTimeNow, includeNextOperatingHour);
                }
            }
            catch
            {
                opHours = null;
            }
            if (opHours == null && includeNextOperatingHour) opHours = secondaryAvailibility;
            return opHours;
        }

        /// <summary>
        /// The day is still picked in store time by GetOperatingHours, but the time of day is
        /// matched without conversion. For a store at UTC+2, 10:00+00:00 selects the day of the
        /// store's 12:00 yet is compared as 10:00.
        /// </summary>
        private OperatingHour GetOperatingHourForRestaurantDate(DateTimeOffset forDate, bool includeNextOperatingHour)
        {
            OperatingHour opHours = null;
            OperatingHour secondaryAvailibility = null;
            try
            {
                if (!string.IsNullOrEmpty(TimeZone))
                {
                    List<OperatingHour> restaurantsOperatingHours = GetOperatingHours(forDate);
                    opHours = GetOperatingHour(restaurantsOperatingHours, forDate, includeNextOperatingHour);
                }
            }
            catch
            {
                opHours = null;
            }
            if (opHours == null && includeNextOperatingHour) opHours = secondaryAvailibility;
            return opHours;
        }

        /// <summary>
        /// The first span in list order that contains the time wins. When none does and
        /// includeNextOperatingHour is true, the span with the earliest Open still ahead is
        /// returned. An empty TimeZone, a null list or an exception gives null.
        /// </summary>
        public OperatingHour GetOperatingHour(List<OperatingHour> operatingHorurs, DateTimeOffset locationTimeNow, bool includeNextOperatingHour)
        {
            OperatingHour opHours = null;
            OperatingHour secondaryAvailibility = null;
            try
            {
                if (!string.IsNullOrEmpty(TimeZone) && operatingHorurs != null)
                {
                    foreach (OperatingHour op in operatingHorurs)
                    {
                        if (op.Open.HasValue && op.Close.HasValue)
                        {
                            // Both ends are inclusive, and Open and Close are compared as times of
                            // the same day. With 09:00–12:00, a time of 12:00 still matches.
                            if ((locationTimeNow.TimeOfDay >= op.Open.Value) && (locationTimeNow.TimeOfDay <= op.Close.Value))
                            {
                                opHours = op;
                                break;
                            }
                            else if (locationTimeNow.TimeOfDay < op.Open.Value)
                            {
                                // Keeps the earliest upcoming Open whatever the list order. At
                                // 14:00 with spans 20:00–22:00 and 17:00–19:00 listed in that
                                // order, 17:00–19:00 is kept.
                                if (secondaryAvailibility != null)
                                {
                                    if (op.Open.Value < secondaryAvailibility.Open.Value) secondaryAvailibility = op;
                                }
                                else
                                {
                                    secondaryAvailibility = op;
                                }
                            }
                        }
                        else if (op.Open.HasValue && !op.Close.HasValue) //Closing time not set
                        {
                            // With no Close, any time from Open onward matches, so the span lasts
                            // until midnight.
                            if (locationTimeNow.TimeOfDay >= op.Open.Value)
                            {
                                opHours = op;
                                break;
                            }
                            else if (locationTimeNow.TimeOfDay < op.Open.Value)
                            {
                                if (secondaryAvailibility != null)
                                {
                                    if (op.Open.Value < secondaryAvailibility.Open.Value) secondaryAvailibility = op;
                                }
                                else
                                {
                                    secondaryAvailibility = op;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                opHours = null;
            }
            // The upcoming span is used only when nothing contains the time and the caller asked
            // for it.
            if (opHours == null && includeNextOperatingHour) opHours = secondaryAvailibility;
            return opHours;
        }
        /// <summary>
        /// Picks a span list for forDate's store-local day. A matching holiday wins, then the
        /// weekly pickup schedule, or the weekly delivery schedule when fulfilmentMethod is
        /// Delivery. The returned list is the stored one and not a copy.
        /// </summary>
        public List<OperatingHour> GetOperatingHours(DateTimeOffset forDate, OrderFulfilmentMethod fulfilmentMethod = OrderFulfilmentMethod.Pickup)
        {
            List<OperatingHour> opHours = null;
            bool isSpecialHolidayTiming = false;
            try
            {
                if (!string.IsNullOrEmpty(TimeZone))
                {
                    DateTimeOffset localTimeNow = TimeZoneInfo.ConvertTime(forDate, LocationTimeZone);
                    if (LocationHours != null && LocationHours.HolidayHours != null)
                    {
                        foreach (var holidayHS in LocationHours.HolidayHours)
                        {
                            // Equality with the midnight of the store-local date; the first
                            // matching holiday entry wins.
                            if (localTimeNow.Date == holidayHS.Date)
                            {
                                // This flag keeps a holiday whose Hours is null from falling back
                                // to the weekday schedule, so the result stays null for that date.
                                isSpecialHolidayTiming = true;
                                opHours = holidayHS.Hours;
                                break;
                            }
                        }
                    }
                    if (opHours == null && !isSpecialHolidayTiming)
                    {

                        // Both branches test fulfilmentMethod, so a null schedule for the
                        // requested method leaves the result null instead of using the other
                        // schedule.
                        if (LocationHours != null && LocationHours.RestaurantOperatingHours != null && fulfilmentMethod != OrderFulfilmentMethod.Delivery)
                        {
                            if (localTimeNow.DayOfWeek == DayOfWeek.Monday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Monday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Tuesday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Tuesday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Wednesday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Wednesday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Thursday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Thursday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Friday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Friday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Saturday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Saturday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Sunday)
                            {
                                opHours = LocationHours.RestaurantOperatingHours.Sunday;
                            }
                        }
                        else if (LocationHours != null && LocationHours.SelfDeliveryOperatingHours != null && fulfilmentMethod == OrderFulfilmentMethod.Delivery)
                        {
                            if (localTimeNow.DayOfWeek == DayOfWeek.Monday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Monday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Tuesday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Tuesday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Wednesday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Wednesday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Thursday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Thursday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Friday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Friday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Saturday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Saturday;
                            }
                            else if (localTimeNow.DayOfWeek == DayOfWeek.Sunday)
                            {
                                opHours = LocationHours.SelfDeliveryOperatingHours.Sunday;
                            }
                        }
                    }
                }
            }
            catch
            {
                opHours = null;
            }
            return opHours;
        }

        /// <summary>
        /// Always starts from the weekly delivery schedule; pickup hours are never read. A matching
        /// holiday with at least one span narrows the day's spans to that holiday span.
        /// </summary>
        private List<OperatingHour> GetDeliveryHours(DateTimeOffset forDate)
        {
            List<OperatingHour> opHours = null;
            List<OperatingHour> holidayHours = null;
            bool isSpecialHolidayTiming = false;

            try
            {
                if (!string.IsNullOrEmpty(TimeZone))
                {
                    DateTimeOffset localTimeNow = TimeZoneInfo.ConvertTime(forDate, LocationTimeZone);
                    if (LocationHours != null && LocationHours.HolidayHours != null)
                    {
                        foreach (var holidayHS in LocationHours.HolidayHours)
                        {
                            if (localTimeNow.Date == holidayHS.Date)
                            {
                                isSpecialHolidayTiming = true;
                                holidayHours = holidayHS.Hours;
                                break;
                            }
                        }
                    }

                    // The weekday delivery spans are read even on a holiday. A holiday with null
                    // or empty Hours leaves them unchanged.
                    if (LocationHours != null && LocationHours.SelfDeliveryOperatingHours != null)
                    {
                        if (localTimeNow.DayOfWeek == DayOfWeek.Monday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Monday;
                        }
                        else if (localTimeNow.DayOfWeek == DayOfWeek.Tuesday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Tuesday;
                        }
                        else if (localTimeNow.DayOfWeek == DayOfWeek.Wednesday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Wednesday;
                        }
                        else if (localTimeNow.DayOfWeek == DayOfWeek.Thursday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Thursday;
                        }
                        else if (localTimeNow.DayOfWeek == DayOfWeek.Friday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Friday;
                        }
                        else if (localTimeNow.DayOfWeek == DayOfWeek.Saturday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Saturday;
                        }
                        else if (localTimeNow.DayOfWeek == DayOfWeek.Sunday)
                        {
                            opHours = LocationHours.SelfDeliveryOperatingHours.Sunday;
                        }
                    }

                    if (isSpecialHolidayTiming && holidayHours != null && holidayHours.Count > 0)
                    {
                        //We need to adjust our delivery window to align to the regular open and close times. 
                        //Ex. We are open 11-21 but only from 13-16 on a holiday.
                        opHours = opHours.ConvertAll(h => new OperatingHour { Open = h.Open, Close = h.Close });
                        foreach (var item in opHours)
                        {
                            // Lifted comparisons with a null operand are false, so a null Open or
                            // Close on either side is left alone. Delivery 11:00–21:00 with a
                            // holiday span of 13:00–16:00 becomes 13:00–16:00.
                            if (item.Open < holidayHours[0].Open)
                            {
                                item.Open = holidayHours[0].Open;
                            }
                            if (item.Close > holidayHours[0].Close)
                            {
                                item.Close = holidayHours[0].Close;
                            }
                        }
                    }
                }
            }
            catch
            {
                opHours = null;
            }
            return opHours;
        }
        /// <summary>
        /// Builds the same cached coordinate as ILocatable.GeoCoordinate when needed. Returns 0
        /// when either coordinate is missing, so 0 can mean "no coordinates" as well as "same
        /// place".
        /// </summary>
        public double GetDistanceTo(GeoCoordinate location, DistanceUnits distanceUnits = DistanceUnits.Kilometers)
        {
            double distance = 0;
            if (m_locationGeo == null)
            {
                if (Latitude.HasValue && Longitude.HasValue)
                {
                    m_locationGeo = new GeoCoordinate(Latitude.Value, Longitude.Value);
                }
            }

            if (m_locationGeo != null) distance = GeoLocator.DistanceBetween(m_locationGeo, location, distanceUnits);
            return distance;
        }
    }

    /// <summary>
    /// Fee amounts default to 0 when not supplied.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class LocationDeliveryFees
    {
        [DataMember()]
        public decimal SelfDeliveryFee { get; set; }

        [DataMember()]
        public decimal WhiteLabelDeliveryFee { get; set; }
    }

    /// <summary>
    /// Every line may be null; LocationDetail reads only City and PostCode.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class Address
    {
        [DataMember()]
        public string Line1 { get; set; }

        [DataMember()]
        public string Line2 { get; set; }

        [DataMember()]
        public string Line3 { get; set; }

        [DataMember()]
        public string City { get; set; }

        [DataMember()]
        public string State { get; set; }

        [DataMember()]
        public string PostCode { get; set; }
    }

    /// <summary>
    /// Flags default to false when not supplied.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class Features
    {
        [DataMember()]
        public bool HasCatering { get; set; }

        [DataMember()]
        public bool IsROEnabled { get; set; }

        [DataMember()]
        public bool HasPickup { get; set; }

        [DataMember()]
        public bool HasOrderAhead { get; set; }

        [DataMember()]
        public bool HasDirectDelivery { get; set; }

        [DataMember()]
        public bool HasFranchiseeSelfDelivery { get; set; }
    }

    /// <summary>
    /// Plain text fields; nothing here checks or normalizes them.
    /// </summary>
    [DataContract()]
    [Serializable()]
    public class Faq
    {
        [DataMember()]
        public string Reason { get; set; }

        [DataMember()]
        public string GivenName { get; set; }

        [DataMember()]
        public string FamilyName { get; set; }

        [DataMember()]
        public string Email { get; set; }

        [DataMember()]
        public string PhoneNumber { get; set; }
    }
}
