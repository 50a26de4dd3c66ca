/*
 * Tests GTPDBManager's status record and VALRELIOIndividuation's masking of a key with a stored
 * certificate.
 */
using System;
using DataAccessLayer;
using Individuation;
using ValrelioState;
using Xunit;

public class ValrelioStateTests
{
    [Fact]
    public void StatusRecordIsCreatedSetReadUpdatedAndCleared()
    {
        GTPDBManager m = new GTPDBManager(StandIn.Server);
        m.CheckVALRELIO();
        // Calling CheckVALRELIO twice must not fail.
        m.CheckVALRELIO();
        m.ClearGTPDB();
        bool has = false;
        string subject = "none";
        m.GetGTPSL(ref has, ref subject);
        // With the record cleared, GetGTPSL leaves the passed subject untouched.
        Assert.Equal("none", subject);

        // The apostrophe must survive storage intact.
        m.SetGTPSL(true, "Math's");
        m.GetGTPSL(ref has, ref subject);
        Assert.True(has);
        Assert.Equal("Math's", subject);

        m.SetGTPSL(false, "English");
        m.GetGTPSL(ref has, ref subject);
        Assert.False(has);
        Assert.Equal("English", subject);

        m.SetHasGTPSL(true);
        m.GetVALRELIOHas(ref has);
        Assert.True(has);

        m.ClearGTPDB();
        m.SetHasGTPSL(false);
        has = true;
        m.GetGTPSL(ref has, ref subject);
        Assert.False(has);
        // After clearing and SetHasGTPSL(false), the read gives false and an empty subject, unlike
        // the untouched "none" earlier.
        Assert.Equal("", subject);
    }
}

public class IndividuationTests
{
    [Fact]
    public void StoredCertIsReadAndMasksTheKey()
    {
        DataAccess da = new DataAccess(StandIn.ConnectionString);
        da.Execute("create table WebStdCert (CertType smallint, Cert bigint)");
        da.Execute("insert into WebStdCert (CertType, Cert) values (7, 72623859790382856)");
        byte[] cert = null;
        VALRELIOIndividuation.GetIndividuation(StandIn.ConnectionString, 7, ref cert);
        // The stored bigint comes back as its eight bytes in BitConverter order.
        Assert.Equal(BitConverter.GetBytes(72623859790382856L), cert);

        byte[] key = { 1, 2, 3 };
        VALRELIOIndividuation.SetIndividuation(StandIn.ConnectionString, 7, ref key);
        // Key {1,2,3} is reversed and right-aligned into eight bytes, and each byte is then XORed
        // with the certificate byte at the same index.
        byte[] expected = { 0, 0, 0, 0, 0, 3, 2, 1 };
        for (int i = 0; i < 8; i++) expected[i] ^= cert[i];
        Assert.Equal(expected, key);

        // A certificate type with no row throws.
        Assert.ThrowsAny<Exception>(() => VALRELIOIndividuation.GetIndividuation(StandIn.ConnectionString, 99, ref cert));
    }
}
