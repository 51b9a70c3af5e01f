// Stand-in for the JsonWebToken helper (Torrotec.Framework.JWT), handing on to the JWT package.
using JWT;
using JWT.Algorithms;
using JWT.Serializers;

namespace Torrotec.Framework.JWT
{
    public static class JsonWebToken
    {
        // Returns the payload JSON. With verify, the HMAC signature (HS256/384/512, as the header
        // names) is checked against the secret key, and a bad one throws SignatureVerificationException.
        public static string Decode(string token, string key, bool verify)
        {
            var serializer = new JsonNetSerializer();
#pragma warning disable CS0618 // HMAC is what the tokens use; the package marks it obsolete.
            var decoder = new JwtDecoder(serializer, new JwtValidator(serializer, new UtcDateTimeProvider()),
                new JwtBase64UrlEncoder(), new HMACSHAAlgorithmFactory());
#pragma warning restore CS0618
            return decoder.Decode(token, key, verify);
        }
    }
}
