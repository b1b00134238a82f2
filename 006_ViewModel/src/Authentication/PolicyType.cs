/*
 * Lists two policy kinds; UserFlow and ResetPassword are aliases that share their values.
 */
using System;
using System.Net.Http;

namespace Authentication {
    [Serializable]
    enum PolicyType {
        Authenticate,
        PasswordReset,
        UserFlow = Authenticate,
        ResetPassword = PasswordReset
    };
}
