namespace ValneRio.AndroidNative
{
    /// <summary>
    /// A contact of the phone's address book as the contact picker shows and returns it. Id is the
    /// contact's id in the address book.
    /// </summary>
    public class DeviceContact
    {
        public string Id { get; set; }
        public string PhotoUri { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
