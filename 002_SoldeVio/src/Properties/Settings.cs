using System.Configuration;

namespace SoldeVio.Properties
{
	internal sealed partial class Settings
	{
		/// <summary>
		/// Mono writes a user setting that still holds its default as an empty value, so each
		/// value is assigned to itself first; it then keeps its value across a save and restart.
		/// </summary>
		public override void Save()
		{
			foreach (SettingsProperty prop in Properties)
				this[prop.Name] = this[prop.Name];
			base.Save();
		}
	}
}
