/*
 * Plain data holders for a conference registration: RegistrationInfo joins one Customer and one
 * Billing, and Billing in turn holds an Address. Every property is a direct get and set over a
 * private field, with no validation, defaults or conversion. All four classes carry
 * [Serializable], so formatters that require that attribute can serialize a whole registration
 * graph.
 */
using System;

namespace ConferenceRegistration
{
	/// <summary>
	/// Has no constructor, so CustomerInfo and BillingInfo start null; assign both before reading
	/// nested values such as CustomerInfo.Email.
	/// </summary>
	[Serializable]
	public class RegistrationInfo
	{
		#region Public Properties
		private Customer customer;

		public Customer CustomerInfo
		{
			get { return customer; }
			set { customer = value; }
		}
		private Billing billing;

		public Billing BillingInfo
		{
			get { return billing; }
			set { billing = value; }
		}

		#endregion
	}

	[Serializable]
	public class Customer
	{
		#region Public Properties

		/// <summary>
		/// Despite the field name, this backs Email.
		/// </summary>
		private string idField;

		public string Email
		{
			get { return this.idField; }
			set { this.idField = value; }
		}

		private string firstNameField;

		public string FirstName
		{
			get { return this.firstNameField; }
			set { this.firstNameField = value; }
		}

		private string lastNameField;

		public string LastName
		{
			get { return this.lastNameField; }
			set { this.lastNameField = value; }
		}

		#endregion
	}

	[Serializable]
	public class Address
	{
		#region Public Properties

		/// <summary>
		/// The address1Field to address3Field fields back Street1, Street2 and City in that order.
		/// </summary>
		private string address1Field;

		public string Street1
		{
			get { return this.address1Field; }
			set { this.address1Field = value; }
		}

		private string address2Field;

		public string Street2
		{
			get { return this.address2Field; }
			set { this.address2Field = value; }
		}

		private string address3Field;

		public string City
		{
			get { return this.address3Field; }
			set { this.address3Field = value; }
		}

		private string stateField;

		public string State
		{
			get { return this.stateField; }
			set { this.stateField = value; }
		}

		private string zipField;

		public string Zip
		{
			get { return this.zipField; }
			set { this.zipField = value; }
		}

		private string countryField;

		public string Country
		{
			get { return this.countryField; }
			set { this.countryField = value; }
		}

		private string phoneField;

		public string Phone
		{
			get { return this.phoneField; }
			set { this.phoneField = value; }
		}
		#endregion
	}

	/// <summary>
	/// Card data is held as given, in plain strings.
	/// </summary>
	[Serializable]
	public class Billing
	{
		#region Public Properties
		private string _nameOnCard;
		public string NameOnCard
		{
			get => _nameOnCard;
			set => _nameOnCard = value;
		}

		/// <summary>
		/// Null until assigned, so reading BillingAddress.City needs a set address first.
		/// </summary>
		private Address _billingAddress;

		public Address BillingAddress
		{
			get => _billingAddress;
			set => _billingAddress = value;
		}

		private string _creditCardNumber;

		public string CreditCardNumber
		{
			get => _creditCardNumber;
			set => _creditCardNumber = value;
		}

		private string _creditCardSecurityCode;

		public string CreditCardSecurityCode
		{
			get => _creditCardSecurityCode;
			set => _creditCardSecurityCode = value;
		}

		/// <summary>
		/// Kept as text; nothing parses it or checks its format.
		/// </summary>
		private string _expirationDate;

		public string ExpirationDate
		{
			get => _expirationDate;
			set => _expirationDate = value;
		}

		private string _cardType;

		public string CardType
		{
			get => _cardType;
			set => _cardType = value;
		}
		#endregion
	}

}
