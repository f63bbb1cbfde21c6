/*
 * Holds the listing fields of one meet: name, path, race and competitor counts, and creation date,
 * all as strings, plus a current-meet flag that starts false. The constructor creates every
 * wrapper, so none is null before a caller replaces one through the public setters.
 */
using DradeZa.Drc.DataDirectAcces;

namespace SyreDor.ViewModels
{
    public class Meet
    {
        public Meet()
        {
            Name = new CustomDataWrapper<string>();
            Path = new CustomDataWrapper<string>();
            NbOfRaces = new CustomDataWrapper<string>();
            NbOfCompetitors = new CustomDataWrapper<string>();
            CreationDate = new CustomDataWrapper<string>();
            IsCurrentMeet = new CustomDataWrapper<bool>();
            IsCurrentMeet.Value = false;
        }
        public CustomDataWrapper<string> Name { set; get; }
        public CustomDataWrapper<string> Path { set; get; }
        public CustomDataWrapper<string> NbOfRaces { set; get; }
        public CustomDataWrapper<string> NbOfCompetitors { set; get; }
        public CustomDataWrapper<string> CreationDate { set; get; }
        public CustomDataWrapper<bool> IsCurrentMeet { set; get; }
        /// <summary>
        /// A plain flag, unlike the wrapped fields above.
        /// </summary>
        public bool IsSelected { set; get; }
    }
}
