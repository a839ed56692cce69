/*
 * Holds one sales lead's salesperson, customer contact details and notes as string properties,
 * each backed by its own private field.
 */
using System;

namespace Crm
{
    /// <summary>
    /// Marked serializable so runtime serialization can include lead instances; every field is a
    /// plain string and may be null.
    /// </summary>
    [Serializable]
    public class SalesLead
    {
        private string salesPerson;
        private string customerName;
        private string customerPhone;
        private string customerEmail;
        private string notes;

        public string SalesPerson{ get{return salesPerson;} set{salesPerson=value;} }
        public string CustomerName { get { return customerName; } set { customerName = value; } }
        public string CustomerPhone { get { return customerPhone; } set { customerPhone = value; } }
        public string CustomerEmail{ get{return customerEmail;} set{customerEmail=value;} }
        public string Notes { get { return notes; } set { notes = value; } }
    }
}
