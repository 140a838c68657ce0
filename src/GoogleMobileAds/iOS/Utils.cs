/*
 * Turns a managed AdRequest into a native iOS request handle. It creates the native request, then
 * copies in keywords, test devices, the optional birthday, gender and child-directed flag, extras
 * and a request agent string, all through Externs calls.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.iOS
{
    internal class Utils
    {
        public Utils()
        {
        }

        public static IntPtr BuildAdRequest(AdRequest request)
        {
            var requestPtr = Externs.GADUCreateRequest();

            foreach (string keyword in request.Keywords)
            {
                Externs.GADUAddKeyword(requestPtr, keyword);
            }

            foreach (string testDevice in request.TestDevices)
            {
                Externs.GADUAddTestDevice(requestPtr, testDevice);
            }

            // Nullable fields are copied only when set, so an unset birthday, gender or
            // child-directed tag is never passed to the native side.
            if (request.Birthday != null)
            {
                DateTime birthday = request.Birthday.GetValueOrDefault();
                // Only year, month and day are passed; the time of day is dropped.
                Externs.GADUSetBirthday(requestPtr, birthday.Year,
                        birthday.Month, birthday.Day);
            }

            if (request.Gender != null)
            {
                // The gender enum is passed as its integer value.
                Externs.GADUSetGender(requestPtr, (int)request.Gender.GetValueOrDefault());
            }

            if (request.TagForChildDirectedTreatment != null)
            {
                Externs.GADUTagForChildDirectedTreatment(requestPtr,
                        request.TagForChildDirectedTreatment.GetValueOrDefault());
            }

            foreach (KeyValuePair<string, string> extra in request.Extras)
            {
                Externs.GADUSetExtra(requestPtr, extra.Key, extra.Value);
            }

            Externs.GADUSetRequestAgent(requestPtr, "unity-3.0.0");

            // The raw handle is returned; nothing here frees it.
            return requestPtr;
        }
    }
}
