/* Stand-in for the platform key manager's key-value store (libkey-manager-client.so.1), the ckmc_kvs_*
 * functions part 056 calls (Tizen.TV.Security.VDKeyManager.KeyManager): a stored key is held by its index
 * as given (the device unwraps its double encryption; here it is kept plain), and AES encrypts or decrypts
 * with that key through OpenSSL. keySize is in bits (128, 192, 256) and must match the stored key; mode
 * 0 ECB, 1 CBC, 2 CTR; padding 1 is PKCS#7, 0 none. A result is a malloc'd ckmc_raw_buffer_s. */
#include <stdio.h>
#include <openssl/evp.h>
#include "standin.h"

#define CKMC_ERROR_NONE 0
#define CKMC_ERROR_INVALID_PARAMETER -22

typedef struct { unsigned char *data; size_t size; } ckmc_raw_buffer_s;

static ckmc_raw_buffer_s keys[64];

int ckmc_kvs_store_doubleEncryptedKey(int index, int keyType, ckmc_raw_buffer_s key)
{
    if (index < 0 || index >= 64 || !key.data) return CKMC_ERROR_INVALID_PARAMETER;
    free(keys[index].data);
    keys[index].data = malloc(key.size);
    memcpy(keys[index].data, key.data, key.size);
    keys[index].size = key.size;
    return CKMC_ERROR_NONE;
}

static int aes(int enc, int index, int keySize, int mode, int padding, ckmc_raw_buffer_s in, ckmc_raw_buffer_s iv, ckmc_raw_buffer_s **out)
{
    static const char *modes[] = { "ecb", "cbc", "ctr" };
    char name[32];
    *out = NULL;
    if (index < 0 || index >= 64 || keys[index].size * 8 != (size_t)keySize || mode < 0 || mode > 2) return CKMC_ERROR_INVALID_PARAMETER;
    snprintf(name, sizeof name, "aes-%d-%s", keySize, modes[mode]);
    const EVP_CIPHER *cipher = EVP_get_cipherbyname(name);
    if (!cipher || (EVP_CIPHER_get_iv_length(cipher) && iv.size != (size_t)EVP_CIPHER_get_iv_length(cipher))) return CKMC_ERROR_INVALID_PARAMETER;
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    unsigned char *data = malloc(in.size + 32);
    int n = 0, last = 0;
    int ok = EVP_CipherInit_ex(ctx, cipher, NULL, keys[index].data, iv.data, enc) && EVP_CIPHER_CTX_set_padding(ctx, padding)
        && EVP_CipherUpdate(ctx, data, &n, in.data, (int)in.size) && EVP_CipherFinal_ex(ctx, data + n, &last);
    EVP_CIPHER_CTX_free(ctx);
    if (!ok) { free(data); return CKMC_ERROR_INVALID_PARAMETER; }
    *out = malloc(sizeof **out);
    **out = (ckmc_raw_buffer_s){ data, (size_t)(n + last) };
    return CKMC_ERROR_NONE;
}

int ckmc_kvs_aes_encrypt(int index, int keySize, int mode, int padding, ckmc_raw_buffer_s in, ckmc_raw_buffer_s iv, ckmc_raw_buffer_s **out)
{
    return aes(1, index, keySize, mode, padding, in, iv, out);
}

int ckmc_kvs_aes_decrypt(int index, int keySize, int mode, int padding, ckmc_raw_buffer_s in, ckmc_raw_buffer_s iv, ckmc_raw_buffer_s **out)
{
    return aes(0, index, keySize, mode, padding, in, iv, out);
}
