/*
 * Names five symmetric cipher algorithms, numbered zero through four in declaration order.
 */
namespace LorsaRix.Licensing
{
    internal enum EncryptionProvider
    {
        DES = 0,
        RC2 = 1,
        Rijndael = 2,
        TripleDES = 3,
        RC4 = 4
    }
}
