// Stand-in for Plugin.ContactService (the device's address book): the contacts are read from the
// file that JURYAPP_CONTACTS_FILE names, one "name,number" a line; none when it is unset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.ContactService.Shared;

namespace Plugin.ContactService.Shared
{
    public class Contact
    {
        public string Name { get; set; }

        public string Number { get; set; }
    }
}

namespace Plugin.ContactService
{
    public static class CrossContactService
    {
        public static ContactService Current { get; } = new ContactService();
    }

    public class ContactService
    {
        public Task<IList<Contact>> GetContactListAsync()
        {
            var path = Environment.GetEnvironmentVariable("JURYAPP_CONTACTS_FILE");
            IList<Contact> contacts = string.IsNullOrEmpty(path) || !File.Exists(path)
                ? new List<Contact>()
                : File.ReadAllLines(path)
                    .Where(line => line.Contains(","))
                    .Select(line => new Contact
                    {
                        Name = line.Substring(0, line.LastIndexOf(',')).Trim(),
                        Number = line.Substring(line.LastIndexOf(',') + 1).Trim()
                    })
                    .ToList();
            return Task.FromResult(contacts);
        }
    }
}
