/*
 * Checks two helpers: the login cipher gives the text back under AppGlobal.RegAndLoginKey, and
 * HttpUtil.md5 returns the standard lowercase hex MD5 digest of "abc".
 */
using Xunit;

namespace Game.Tests
{
    public class CipherTests
    {
        [Fact]
        public void LoginCipherGivesTheTextBack()
        {
            string secret = JHCodeUtil.Encrypt("小谷主|pwd123", AppGlobal.RegAndLoginKey);
            Assert.NotEqual("小谷主|pwd123", secret);
            Assert.Equal("小谷主|pwd123", JHCodeUtil.Decrypt(secret, AppGlobal.RegAndLoginKey));
        }

        [Fact]
        public void Md5OfAKnownText()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HttpUtil.md5("abc"));
        }
    }
}
