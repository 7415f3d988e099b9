// Stand-in for the Android host: Xamarin.Forms.Platform.Android's Deserializer, which keeps
// Application.Properties in a file of the app's private storage between runs.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>
	/// Keeps Application.Properties in PropertyStore.forms in the state directory, written with a
	/// DataContractSerializer as on Android, so a second start of the app finds what the first saved.
	/// </summary>
	internal sealed class PhonePropertiesStore : IDeserializer
	{
		#region Fields

		private const string FileName = "PropertyStore.forms";

		#endregion

		#region Methods

		/// <summary>Reads the saved properties; none when nothing was saved yet or the file can't be read.</summary>
		public Task<IDictionary<string, object>> DeserializePropertiesAsync()
		{
			string path = FilePath();
			if (!File.Exists(path))
				return Task.FromResult<IDictionary<string, object>>(null);
			try
			{
				using (FileStream stream = File.OpenRead(path))
				using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(stream, XmlDictionaryReaderQuotas.Max))
					return Task.FromResult((IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(reader));
			}
			catch (SerializationException)
			{
				return Task.FromResult<IDictionary<string, object>>(null);
			}
		}

		/// <summary>Writes the properties, replacing the saved ones.</summary>
		public Task SerializePropertiesAsync(IDictionary<string, object> properties)
		{
			string path = FilePath();
			string temporary = path + ".tmp";
			using (FileStream stream = File.Create(temporary))
			using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateTextWriter(stream))
			{
				new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(writer, new Dictionary<string, object>(properties));
				writer.Flush();
			}
			File.Move(temporary, path, true);
			return Task.CompletedTask;
		}

		/// <summary>The file in the state directory (read at each call, so a test may change the directory).</summary>
		private static string FilePath()
		{
			Directory.CreateDirectory(PhonePlatform.StateDirectory);
			return Path.Combine(PhonePlatform.StateDirectory, FileName);
		}

		#endregion
	}
}
