/*
 * Holds one row of the advanced settings as plain properties whose defaults describe an unstored
 * model: automatic proxy over HTTP, empty strings and false flags. SQLiteHelper writes it through
 * its parameter conversion and reads it back with integer casts on the two enums, so each enum's
 * member order is also the stored number.
 */
namespace DBHelper.Model
{
    /// <summary>
    /// Server address, proxy and certification of the advanced settings (table AdvancedSetting).
    /// ID 0 means not stored yet.
    /// </summary>
    public class AdvancedSettingModel
    {
        /// <summary>
        /// Stored as its integer value: NoUseProxy 0, AutoProxy 1, ManualProxy 2, so inserting or
        /// reordering members changes what rows already stored mean.
        /// </summary>
        public enum ProxyMethodType
        {
            NoUseProxy,
            AutoProxy,
            ManualProxy
        }

        public enum ProxyInternetType
        {
            HTTP
        }

        public int ID { get; set; }
        public ProxyMethodType ProxyMethod { get; set; } = ProxyMethodType.AutoProxy;
        public ProxyInternetType ProxyInternet { get; set; } = ProxyInternetType.HTTP;
        public string ProxyAddress { get; set; } = "";
        public string ProxyPort { get; set; } = "";
        public bool ProxyCheckPassword { get; set; }
        public string ProxyUser { get; set; } = "";
        public string ProxyPassword { get; set; } = "";
        public string ServerAddress { get; set; } = "";
        public bool UseCertification { get; set; }
        public string CertificationAddress { get; set; } = "";
        public bool UseCompanyUser { get; set; }

        /// <summary>
        /// Copies every value, the ID included, into target.
        /// </summary>
        public void CopyTo(AdvancedSettingModel target)
        {
            // target must not be null; because the ID is copied too, saving target afterwards
            // updates the same stored row as this model instead of adding one.
            target.ID = ID;
            target.ProxyMethod = ProxyMethod;
            target.ProxyInternet = ProxyInternet;
            target.ProxyAddress = ProxyAddress;
            target.ProxyPort = ProxyPort;
            target.ProxyCheckPassword = ProxyCheckPassword;
            target.ProxyUser = ProxyUser;
            target.ProxyPassword = ProxyPassword;
            target.ServerAddress = ServerAddress;
            target.UseCertification = UseCertification;
            target.CertificationAddress = CertificationAddress;
            target.UseCompanyUser = UseCompanyUser;
        }
    }
}
