/*
 * Holds the integer codes for marital status, gender and orientation, and the key names of
 * user-information fields as public static strings.
 */
using UnityEngine;

internal enum MaritalStatus
{
		/// <summary>
		/// Counting starts at 1, so Engaged is 2, Married 3, Widowed 4 and Divorced 5, and a value
		/// of 0 matches no member.
		/// </summary>
		BKMaritalStatusSingle = 1,
		BKMaritalStatusEngaged,
		BKMaritalStatusMarried,
		BKMaritalStatusWidowed,
		BKMaritalStatusDivorced,//separated
		/// <summary>
		/// Set explicitly to 4, so it has the same underlying value as BKMaritalStatusWidowed, and
		/// the two cannot be told apart once cast to int.
		/// </summary>
		BKMaritalStatusWidower = 4,
};

internal enum Gender
{
		/// <summary>
		/// Also starts at 1, so Female is 2 and Other is 3.
		/// </summary>
		BKGenderMale = 1,
		BKGenderFemale,
		BKGenderOther
};

internal enum Orientation
{
		BKMen = 1,
		BKWomen,
		BKOthers
};

public class USUserInfoConstants {

		public static string _lastName = "lastName";

		public static string _middleName = "middleName";

		public static string _firstName = "firstName";

		public static string _language = "language";

		public static string	_occupation = "occupation";

		public static string _qualification = "qualification";

		public static string _phone = "phone";

		public static string _localeCode = "localeCode";

		public static string _userName = "userName";

		/// <summary>
		/// The key strings for the coordinates are the short forms "lat" and "lng", not the field
		/// names.
		/// </summary>
		public static string _latitude = "lat";

		public static string _longitude = "lng";

		public static string	_email = "email";

		public static string _age = "age";

		public static string _token							= "token";

		public static string _appuID						= "appuID";

		public static string _facebookID					= "facebookID";

		public static string	_twitterID					= "twitterID";

		public static string _foursquareID					= "foursquareID";

		public static string _linkedinID					= "linkedinID";

		public static string _googleplusID					= "googleplusID";

		public static string _enterpriseUID					= "enterpriseUID";

		public static string _advertisingID					= "advertisingID";
		
		public static string _instagramID					= "instagramID";

		public static string _pinterest						= "pinterest";

		public static string	_sexualOrientation			= "sexualOrientation";

		public static string _gender						= "gender";

		public static string _maritalStatus					= "maritalStatus";

		public static string	_year						= "year";
		
		public static string _month							= "month";
		
		public static string _day							= "day";
		
}
