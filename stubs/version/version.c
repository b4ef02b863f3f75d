/*
 * Stand-in for Windows' version.dll, so that Win32Imports.GetFileVersion runs under Mono on Linux:
 * Mono's DllImport of "version.dll" finds this file, built as libversion.so, beside the assembly.
 * It holds only the calls that Win32Imports makes. GetFileVersionInfoSize and GetFileVersionInfo
 * read a PE file and find its RT_VERSION resource through the resource directory; VerQueryValue
 * walks the VS_VERSIONINFO blocks of that resource along a path such as
 * \StringFileInfo\040904b0\ProductVersion. As with Windows' ANSI calls, the block that the caller
 * gets room for holds the resource and, behind it, the narrow copies of the texts asked for.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define RT_VERSION 16

static uint32_t read16(const unsigned char *p)
{
    return p[0] | (uint32_t)p[1] << 8;
}

static uint32_t read32(const unsigned char *p)
{
    return read16(p) | read16(p + 2) << 16;
}

/* Reads the whole file into memory, to be freed by the caller; NULL when it cannot be read. */
static unsigned char *read_file(const char *filename, long *size)
{
    unsigned char *data = NULL;
    FILE *file = fopen(filename, "rb");
    if (file == NULL)
        return NULL;
    if (fseek(file, 0, SEEK_END) == 0 && (*size = ftell(file)) > 0 && fseek(file, 0, SEEK_SET) == 0)
    {
        data = malloc(*size);
        if (data != NULL && fread(data, 1, *size, file) != (size_t)*size)
        {
            free(data);
            data = NULL;
        }
    }
    fclose(file);
    return data;
}

/* Turns a relative virtual address into a file offset through the section table; -1 if no section holds it. */
static long rva_to_offset(const unsigned char *data, long sections, int count, uint32_t rva)
{
    for (int i = 0; i < count; i++)
    {
        const unsigned char *section = data + sections + 40L * i;
        uint32_t address = read32(section + 12);
        uint32_t size = read32(section + 16);
        if (rva >= address && rva < address + size)
            return (long)(rva - address) + read32(section + 20);
    }
    return -1;
}

/* Finds the data of the PE file's first RT_VERSION resource: 1 with its offset and size, or 0. */
static int find_version_resource(const unsigned char *data, long size, long *offset, uint32_t *length)
{
    if (size < 0x40 || data[0] != 'M' || data[1] != 'Z')
        return 0;
    long pe = read32(data + 0x3c);
    if (pe + 24 > size || memcmp(data + pe, "PE\0\0", 4) != 0)
        return 0;
    int count = read16(data + pe + 6);
    long optional = pe + 24;
    long sections = optional + read16(data + pe + 20);
    long directories = optional + (read16(data + optional) == 0x20b ? 112 : 96);
    if (directories + 24 > size || sections + 40L * count > size || read32(data + directories - 4) < 3)
        return 0;

    /* The third data directory is the resource table; its tree goes type, name, language. */
    long root = rva_to_offset(data, sections, count, read32(data + directories + 16));
    long node = root;
    uint32_t target = 0x80000000;
    for (int level = 0; root >= 0 && level < 3 && (target & 0x80000000); level++)
    {
        if (node + 16 > size)
            return 0;
        int entries = read16(data + node + 12) + read16(data + node + 14);
        const unsigned char *entry = NULL;
        for (int i = 0; i < entries && node + 24 + 8L * i <= size; i++)
        {
            const unsigned char *candidate = data + node + 16 + 8L * i;
            if (level > 0 || read32(candidate) == RT_VERSION)
            {
                entry = candidate;
                break;
            }
        }
        if (entry == NULL)
            return 0;
        target = read32(entry + 4);
        node = root + (target & 0x7fffffff);
    }
    if (root < 0 || (target & 0x80000000) || node + 16 > size)
        return 0;
    *length = read32(data + node + 4);
    *offset = rva_to_offset(data, sections, count, read32(data + node));
    return *offset >= 0 && *offset + (long)*length <= size;
}

int GetFileVersionInfoSize(const char *filename, int *handle)
{
    long size, offset;
    uint32_t length = 0;
    unsigned char *data = read_file(filename, &size);
    *handle = 0;
    if (data != NULL && !find_version_resource(data, size, &offset, &length))
        length = 0;
    free(data);
    return (int)length * 3;
}

int GetFileVersionInfo(const char *filename, int handle, int size, unsigned char *buffer)
{
    long fileSize, offset;
    uint32_t length;
    unsigned char *data = read_file(filename, &fileSize);
    int found = data != NULL && size >= 0 && find_version_resource(data, fileSize, &offset, &length);
    (void)handle;
    if (found)
        memcpy(buffer, data + offset, length < (uint32_t)size ? length : (uint32_t)size);
    free(data);
    return found;
}

/* Blocks start on 32-bit boundaries counted from the start of the resource. */
static const unsigned char *align(const unsigned char *resource, const unsigned char *p)
{
    return resource + ((p - resource + 3) & ~3L);
}

/* Compares a block's UTF-16 key with the first count bytes of name, without regard to case. */
static int key_matches(const unsigned char *key, const unsigned char *end, const char *name, size_t count)
{
    for (size_t i = 0; i < count; i++, key += 2)
    {
        if (key + 2 > end || read16(key) > 127 || tolower(read16(key)) != tolower((unsigned char)name[i]))
            return 0;
    }
    return key + 2 <= end && read16(key) == 0;
}

/* Copies a NUL-ended UTF-16 text that ends at the latest at end as UTF-8 to out, which has room for 3 bytes a word and the NUL. */
static void utf16_to_utf8(const unsigned char *text, const unsigned char *end, char *out)
{
    for (; text + 2 <= end && read16(text) != 0; text += 2)
    {
        uint32_t c = read16(text);
        if (c >= 0xd800 && c < 0xdc00 && text + 4 <= end && read16(text + 2) >= 0xdc00 && read16(text + 2) < 0xe000)
        {
            c = 0x10000 + ((c - 0xd800) << 10) + (read16(text + 2) - 0xdc00);
            text += 2;
        }
        if (c < 0x80)
            *out++ = (char)c;
        else if (c < 0x800)
            *out++ = (char)(0xc0 | c >> 6);
        else if (c < 0x10000)
            *out++ = (char)(0xe0 | c >> 12);
        else
            *out++ = (char)(0xf0 | c >> 18);
        if (c >= 0x10000)
            *out++ = (char)(0x80 | (c >> 12 & 0x3f));
        if (c >= 0x800)
            *out++ = (char)(0x80 | (c >> 6 & 0x3f));
        if (c >= 0x80)
            *out++ = (char)(0x80 | (c & 0x3f));
    }
    *out = 0;
}

/*
 * Each block is wLength, wValueLength, wType, a NUL-ended UTF-16 key, padding, the value (in
 * words for text, wType 1, else in bytes), padding and the child blocks. A value under
 * \StringFileInfo is text and goes back as a pointer to its UTF-8 copy behind the resource, at
 * one and a half times the text's own offset, so that the copies of different texts don't overlap;
 * any other value goes back as a pointer into the resource itself.
 */
int VerQueryValue(unsigned char *pBlock, const char *pSubBlock, void **pValue, unsigned int *len)
{
    const unsigned char *block = pBlock;
    const char *path = pSubBlock + strspn(pSubBlock, "\\");
    int textPath = strncasecmp(path, "StringFileInfo\\", 15) == 0;
    *pValue = NULL;
    *len = 0;
    for (;;)
    {
        const unsigned char *end = block + read16(block);
        const unsigned char *key = block + 6;
        while (key + 2 <= end && read16(key) != 0)
            key += 2;
        const unsigned char *value = align(pBlock, key + 2);
        uint32_t valueLength = read16(block + 2);
        int text = read16(block + 4) == 1;

        while (*path == '\\')
            path++;
        if (*path == 0)
        {
            const unsigned char *textEnd = value + 2 * valueLength < end ? value + 2 * valueLength : end;
            *pValue = (void *)value;
            if (textPath)
            {
                *pValue = pBlock + read16(pBlock) + (value - pBlock) / 2 * 3;
                utf16_to_utf8(value, textEnd, *pValue);
            }
            *len = valueLength;
            return 1;
        }

        size_t count = strcspn(path, "\\");
        const unsigned char *child = align(pBlock, value + (text ? 2 * valueLength : valueLength));
        while (child + 6 <= end && read16(child) >= 6 && !key_matches(child + 6, child + read16(child), path, count))
            child = align(pBlock, child + read16(child));
        if (child + 6 > end || read16(child) < 6)
            return 0;
        block = child;
        path += count;
    }
}
