using QuickScanToolModels.Profile;

namespace QuickScanToolResources.ProfilesDataAccess
{
    /// <summary>
    /// The layout of a profile file: &lt;Profiles&gt;&lt;Profile&gt;…&lt;/Profile&gt;&lt;/Profiles&gt;.
    /// </summary>
    public class ProfileListEnclosure
    {
        public ProfileHolder Profiles { get; set; }
    }

    public class ProfileHolder
    {
        public Profile Profile { get; set; }
    }
}
