/*
 * Envelope pairing a decimal Version and a nullable ServerDate with the ApplicationSettings tree
 * under AppSettings.
 */
namespace Peltebex.NornenorSettings.Models
{
    using System;
    using System.Runtime.Serialization;

    [Serializable, DataContract]
    public class ApplicationSettingsResponse
    {
        [DataMember] public decimal Version { get; set; }
        [DataMember] public DateTime? ServerDate { get; set; }
        [DataMember] public ApplicationSettings AppSettings { get; set; }
    }
}
