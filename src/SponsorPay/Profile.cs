namespace SponsorPay
{
    //
    // SPUserMaritalStatus
    //
    // The marital status of the user. Possible values:
    //
    public enum SPUserMaritalStatus {
        /// <summary>
        /// single is the zero value, so default(SPUserMaritalStatus) reads as single.
        /// </summary>
        single,
        relationship,
        married,
        divorced,
        engaged
    }


    //
    // SPUserSexualOrientation
    //
    // The sexual orientation of the user. Possible values:
    //
    public enum SPUserSexualOrientation {
        straight,
        bisexual,
        gay,
        unknown
    }


    //
    // SPUserEthnicity
    //
    // The ethnicity of the user. Possible values:
    //
    public enum SPUserEthnicity {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }


    //
    // SPUserEducation
    //
    // The education status of the user. Possible values:
    //
    public enum SPUserEducation {
        /// <summary>
        /// other comes first, so it is the zero value and the default.
        /// </summary>
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }


    //
    // SPUserConnection
    //
    // The connection status of the user. Possible values
    //
    public enum SPUserConnection {
        /// <summary>
        /// Only two members; wifi is the zero value and the default.
        /// </summary>
        wifi,
        three_g
    }


    //
    // SPUserGender
    //
    // The gender of the user, specified by the developer.
    //
    public enum SPUserGender {
        /// <summary>
        /// male is the zero value, so an unassigned field reads as male.
        /// </summary>
        male,
        female,
        other
    }
}
