using System.Configuration;

namespace DRATEREX.MiviNorExtension.Properties
{
    /// <summary>
    /// The user's settings of the add-in, saved between sessions.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that access to it is synchronized.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// User-scoped, so each user keeps an answer. It stays false until the user accepts and
        /// turns off the reminder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DisclaimerAgreement
        {
            get => (bool)this[nameof(DisclaimerAgreement)];
            set => this[nameof(DisclaimerAgreement)] = value;
        }
    }
}
