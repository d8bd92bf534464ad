/*
 * Plain text fields that describe a project: company and contact details for its contractor and
 * its owner, plus the project's name, section, addresses, phase and a manual-fastening entry. No
 * value is checked or defaulted, so each field stays null until set.
 */
namespace Dorrevia.MiniScada.Entities
{
    public class ProjectOptionsEntity
    {
        public string ContractorCompany { get; set; }
        public string ContractorAddress { get; set; }
        public string ContractorContactName { get; set; }
        public string ContractorPhone { get; set; }
        public string ContractorMail { get; set; }

        public string OwnerCompany { get; set; }
        public string OwnerAddress { get; set; }
        public string OwnerContactName { get; set; }
        public string OwnerPhone { get; set; }
        public string OwnerMail { get; set; }

        public string Name { get; set; }
        public string Section { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Phase { get; set; }
        public string ManualFastening { get; set; }
    }
}
