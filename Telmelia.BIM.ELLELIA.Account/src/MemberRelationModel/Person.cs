/*
 * Settable person record holding plain data. DateOfBirth is kept as a string, Gender is a nested
 * object and Emails holds Mail entries; none of these are validated or initialized here.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    using System.Collections.Generic;

    public sealed class Person
    {
        public string Id { get; set; }

        public string Username { get; set; }

        public string Title { get; set; }

        public string FormOfAddress { get; set; }

        public string Forename { get; set; }

        public string MiddleName { get; set; }

        public string Surname { get; set; }

        public string DateOfBirth { get; set; }

        public string Prepositions { get; set; }

        public Gender Gender { get; set; }

        public List<Mail> Emails { get; set; }
    }
}
