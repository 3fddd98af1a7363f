/*
 * Checks that the save's AES encryption round-trips and rejects missing arguments, and that
 * signing yields Base64 HMAC-SHA256. It also checks that a materialized GET request carries its
 * salt in the query and is signed over method, endpoint and expiry.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// The save's encryption (AesExample) and the server requests' signature (HMAC, REST).
public class SaveAndSigningTests {
    [Fact]
    public void AesRoundTripAndArgumentChecks() {
        // A 32-byte key selects AES-256, and a 16-byte IV matches the AES block size.
        byte[] key = new byte[32], iv = new byte[16];
        RandomNumberGenerator.Fill(key); RandomNumberGenerator.Fill(iv);
        byte[] cipher = AesExample.EncryptStringToBytes_Aes("{\"Balance\":1234}", key, iv);
        Assert.NotEqual(Encoding.UTF8.GetBytes("{\"Balance\":1234}"), cipher);
        Assert.Equal("{\"Balance\":1234}", AesExample.DecryptStringFromBytes_Aes(cipher, key, iv));
        // An empty plaintext is rejected like a null one.
        Assert.Throws<ArgumentNullException>(() => AesExample.EncryptStringToBytes_Aes("", key, iv));
        Assert.Throws<ArgumentNullException>(() => AesExample.EncryptStringToBytes_Aes("x", null, iv));
        Assert.Throws<ArgumentNullException>(() => AesExample.DecryptStringFromBytes_Aes(cipher, key, null));
    }

    [Fact]
    public void SignFileIsHmacSha256InBase64() {
        // RFC 4231, test case 2.
        string sig = HMAC.SignFile(Encoding.UTF8.GetBytes("Jefe"), "what do ya want for nothing?");
        // The expected hex digest is re-encoded as Base64, because SignFile returns Base64 text.
        Assert.Equal(Convert.ToBase64String(Convert.FromHexString("5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843")), sig);
    }

    [Fact]
    public void RequestIsSignedOverMethodEndpointExpiryAndSalt() {
        var req = new REST { endpoint = "/load", Method = HTTPMethod.GET };
        req.materialize();
        string s = (string)req.Payload["s"];
        // The salt must appear URL-escaped in the query string.
        Assert.EndsWith("/load?s=" + Uri.EscapeDataString(s), req.webRequest.RequestUri.OriginalString);
        string expires = req.webRequest.Headers["Expires"];
        // Expires should sit about 300 seconds after now; the five-second margin absorbs time
        // passing during the test.
        Assert.InRange(int.Parse(expires) - REST.getTimeStamp(TimeSpan.Zero), 295, 305);
        // The key is the secret with the salt appended. The message joins method, endpoint and
        // expiry without separators, as in "GET/load" followed by the expiry digits.
        string expected = HMAC.SignFile(Encoding.UTF8.GetBytes("YOUR_SECRET_KEY" + s), "GET/load" + expires);
        Assert.Equal(expected, req.webRequest.Headers["Authorization"]);
    }
}
