/* Stand-in for the device's secure input method (/usr/lib/libsecureime.so), the functions part 056 calls
 * (Tizen.TV.Security.SecureIME.API): an IME created with an RSA public key (modulus, then exponent) and the
 * input lengths takes typed keys (a one-character key name is typed, up to the maximum length; Return asks
 * to close once the minimum length is reached). Its data is the input AES-128-ECB encrypted (zero-padded)
 * under a random session key, and that key raw-RSA encrypted with the public key (OpenSSL); decrypting
 * with the key pair (modulus, private exponent) gives the input back, cut to the raw input length. */
#include <openssl/bn.h>
#include <openssl/evp.h>
#include <openssl/rand.h>
#include "standin.h"

static int created, min_len, max_len, n_len, e_len, len;
static unsigned char *n_bytes, *e_bytes;
static char input[256];

/* out = in^exp mod modulus, as out_len big-endian bytes. */
static int rsa(const unsigned char *in, int in_len, const unsigned char *exp, int exp_len, const unsigned char *mod, int mod_len, unsigned char *out, int out_len)
{
    BN_CTX *ctx = BN_CTX_new();
    BIGNUM *m = BN_bin2bn(in, in_len, NULL), *x = BN_bin2bn(exp, exp_len, NULL), *n = BN_bin2bn(mod, mod_len, NULL), *r = BN_new();
    int ok = BN_mod_exp(r, m, x, n, ctx) && BN_bn2binpad(r, out, out_len) == out_len;
    BN_free(m); BN_free(x); BN_free(n); BN_free(r); BN_CTX_free(ctx);
    return ok;
}

/* AES-128-ECB without padding over whole blocks. */
static int aes(int enc, const unsigned char *key, const unsigned char *in, int in_len, unsigned char *out)
{
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    int n = 0;
    int ok = EVP_CipherInit_ex(ctx, EVP_aes_128_ecb(), NULL, key, NULL, enc) && EVP_CIPHER_CTX_set_padding(ctx, 0)
        && EVP_CipherUpdate(ctx, out, &n, in, in_len);
    EVP_CIPHER_CTX_free(ctx);
    return ok && n == in_len;
}

int CsapiSIMEcreate(int type, int method, int min, int max, const unsigned char *public_key, int nlen, int elen, const unsigned char *private_data, int data_len)
{
    if (!public_key || nlen <= 16 || elen <= 0 || min < 0 || max < min || max >= (int)sizeof input) return -1;
    free(n_bytes); free(e_bytes);
    n_bytes = malloc(nlen); memcpy(n_bytes, public_key, nlen);
    e_bytes = malloc(elen); memcpy(e_bytes, public_key + nlen, elen);
    n_len = nlen; e_len = elen; min_len = min; max_len = max; len = 0; created = 1;
    return 0;
}

int CsapiSIMEevent(const char *keycode, int *raw_len, int *close)
{
    *close = 0;
    if (!created || !keycode) return *raw_len = 0, -1;
    if (strlen(keycode) == 1 && len < max_len) input[len++] = keycode[0];
    else if (strcmp(keycode, "Return") == 0) *close = len >= min_len;
    *raw_len = len;
    return 0;
}

int CsapiSIMEgetdata(unsigned char **key, int *key_len, unsigned char **data, int *data_len, int *raw_len)
{
    unsigned char session[16];
    int size = (len + 15) / 16 * 16;
    *key = *data = NULL; *key_len = *data_len = *raw_len = 0;
    if (!created || RAND_bytes(session, 16) != 1) return -1;
    unsigned char *plain = calloc(1, size + 1), *k = malloc(n_len), *d = malloc(size + 1);
    memcpy(plain, input, len);
    int ok = rsa(session, 16, e_bytes, e_len, n_bytes, n_len, k, n_len) && aes(1, session, plain, size, d);
    free(plain);
    if (!ok) { free(k); free(d); return -1; }
    *key = k; *key_len = n_len; *data = d; *data_len = size; *raw_len = len;
    return 0;
}

int CsapiSIMEdecryptWithRSAKeyPair(const unsigned char *pub, int pub_len, const unsigned char *priv, int priv_len, int raw_len,
    const unsigned char *key, int key_len, const unsigned char *data, int data_len, unsigned char **plain, int *plain_len)
{
    unsigned char session[16];
    *plain = malloc(data_len + 1); *plain_len = 0;
    if (data_len % 16 || raw_len < 0 || raw_len > data_len || !rsa(key, key_len, priv, priv_len, pub, pub_len, session, 16) || !aes(0, session, data, data_len, *plain)) return -1;
    *plain_len = raw_len;
    return 0;
}

int CsapiSIMEclose(void)
{
    if (!created) return -1;
    created = len = 0;
    memset(input, 0, sizeof input);
    return 0;
}

int CsapiSIMEfreemem(unsigned char *buffer) { free(buffer); return 0; }
