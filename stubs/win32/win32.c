/*
 * Stand-in for the parts of Windows' advapi32.dll and kernel32.dll that
 * Microsoft.MetadirectoryServices.Utils calls: ConvertSidToStringSid, ConvertStringSidToSid,
 * GetLengthSid, ConvertStringSecurityDescriptorToSecurityDescriptor,
 * ConvertSecurityDescriptorToStringSecurityDescriptor and LocalFree. It lets those calls run
 * under Mono off Windows; it is a plain stand-in, not a rebuild of Windows: SDDL covers owner,
 * group, DACL and SACL with allow, deny and audit ACEs and a few aliases, nothing more.
 * Strings are UTF-16, as CharSet.Unicode passes them. A failing call returns 0 with errno set
 * to the Win32 code 87 (invalid parameter), which Mono reports as the last Win32 error.
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INVALID_PARAMETER 87
#define MAX_SUB_AUTHORITIES 15

typedef struct { unsigned char *p; size_t n, cap; int bad; } buffer;
typedef struct { int count; uint64_t authority; uint32_t sub[MAX_SUB_AUTHORITIES]; } sid;

static const struct { const char *alias, *text; } sid_aliases[] = {
    { "WD", "S-1-1-0" }, { "CO", "S-1-3-0" }, { "AU", "S-1-5-11" }, { "SY", "S-1-5-18" },
    { "LS", "S-1-5-19" }, { "NS", "S-1-5-20" }, { "BA", "S-1-5-32-544" }, { "BU", "S-1-5-32-545" } };
static const struct { const char *alias; uint32_t mask; } rights_aliases[] = {
    { "GA", 0x10000000 }, { "GX", 0x20000000 }, { "GW", 0x40000000 }, { "GR", 0x80000000 },
    { "FA", 0x1F01FF }, { "FR", 0x120089 }, { "FW", 0x120116 }, { "FX", 0x1200A0 } };
static const struct { const char *name; unsigned flag; } ace_flags[] = {
    { "OI", 0x1 }, { "CI", 0x2 }, { "NP", 0x4 }, { "IO", 0x8 }, { "ID", 0x10 }, { "SA", 0x40 }, { "FA", 0x80 } };
/* ACL flags with their control bits on the DACL and on the SACL. */
static const struct { const char *name; unsigned dacl, sacl; } acl_flags[] = {
    { "P", 0x1000, 0x2000 }, { "AI", 0x400, 0x800 }, { "AR", 0x100, 0x200 } };
static const char *ace_types[] = { "A", "D", "AU" };
/* The parts in SDDL order, their SecurityInformation bits and their offsets in the header. */
static const char parts[] = "OGDS";
static const size_t part_offsets[] = { 4, 8, 16, 12 };

#define COUNT(a) (sizeof(a) / sizeof((a)[0]))
#define SE_DACL_PRESENT 0x4
#define SE_SACL_PRESENT 0x10
#define SE_SELF_RELATIVE 0x8000

static int fail(void)
{
    errno = ERROR_INVALID_PARAMETER;
    return 0;
}

static void put(buffer *b, const void *data, size_t len)
{
    if (b->n + len > b->cap) {
        size_t cap = b->cap ? b->cap * 2 : 64;
        while (cap < b->n + len)
            cap *= 2;
        unsigned char *p = realloc(b->p, cap);
        if (!p) {
            b->bad = 1;
            return;
        }
        b->p = p;
        b->cap = cap;
    }
    memcpy(b->p + b->n, data, len);
    b->n += len;
}

static void put_text(buffer *b, const char *s) { put(b, s, strlen(s)); }
static void put8(buffer *b, unsigned v) { unsigned char c = v; put(b, &c, 1); }
static void put16(buffer *b, unsigned v) { put8(b, v & 0xFF); put8(b, v >> 8); }
static void put32(buffer *b, uint32_t v) { put16(b, v & 0xFFFF); put16(b, v >> 16); }
static unsigned get16(const unsigned char *p) { return p[0] | p[1] << 8; }
static uint32_t get32(const unsigned char *p) { return get16(p) | (uint32_t)get16(p + 2) << 16; }

static void set16(buffer *b, size_t at, unsigned v)
{
    if (b->bad)
        return;
    b->p[at] = v & 0xFF;
    b->p[at + 1] = v >> 8;
}

static void set32(buffer *b, size_t at, uint32_t v)
{
    set16(b, at, v & 0xFFFF);
    set16(b, at + 2, v >> 16);
}

/* Copies UTF-16 text to a C string; only ASCII is valid in SIDs and SDDL. */
static char *narrow(const uint16_t *text)
{
    size_t len = 0;
    if (!text)
        return NULL;
    while (text[len])
        len++;
    char *s = malloc(len + 1);
    for (size_t i = 0; s && i <= len; i++) {
        if (text[i] > 0x7F) {
            free(s);
            return NULL;
        }
        s[i] = (char)text[i];
    }
    return s;
}

/* Hands the text out as allocated UTF-16, for LocalFree to free. */
static int widen(buffer *text, uint16_t **out, int *len)
{
    put8(text, 0);
    uint16_t *w = text->bad ? NULL : malloc(text->n * sizeof(uint16_t));
    if (w) {
        for (size_t i = 0; i < text->n; i++)
            w[i] = (unsigned char)text->p[i];
        *out = w;
        if (len)
            *len = (int)text->n;
    }
    free(text->p);
    return w ? 1 : fail();
}

static int parse_number(const char **s, uint64_t max, uint64_t *out)
{
    const char *p = *s;
    uint64_t v = 0;
    if (*p < '0' || *p > '9')
        return 0;
    for (; *p >= '0' && *p <= '9'; p++) {
        v = v * 10 + (uint64_t)(*p - '0');
        if (v > max)
            return 0;
    }
    *s = p;
    *out = v;
    return 1;
}

/* Reads S-1-<authority>-<sub>-... at *s, or one of the aliases, and moves *s past it. */
static int parse_sid(const char **s, sid *out)
{
    const char *p = *s;
    uint64_t v;
    for (size_t i = 0; i < COUNT(sid_aliases); i++) {
        if (!strncmp(p, sid_aliases[i].alias, 2)) {
            const char *text = sid_aliases[i].text;
            *s = p + 2;
            return parse_sid(&text, out);
        }
    }
    if (strncmp(p, "S-1-", 4))
        return 0;
    p += 4;
    if (!parse_number(&p, 0xFFFFFFFFFFFFULL, &out->authority))
        return 0;
    out->count = 0;
    while (p[0] == '-' && p[1] >= '0' && p[1] <= '9') {
        p++;
        if (out->count == MAX_SUB_AUTHORITIES || !parse_number(&p, 0xFFFFFFFFULL, &v))
            return 0;
        out->sub[out->count++] = (uint32_t)v;
    }
    *s = p;
    return 1;
}

/* Binary SID: revision 1, count, 6-byte big-endian authority, little-endian sub-authorities. */
static void put_sid(buffer *b, const sid *s)
{
    put8(b, 1);
    put8(b, s->count);
    for (int shift = 40; shift >= 0; shift -= 8)
        put8(b, (s->authority >> shift) & 0xFF);
    for (int i = 0; i < s->count; i++)
        put32(b, s->sub[i]);
}

static int read_sid(const unsigned char *p, sid *out)
{
    if (p[0] != 1 || p[1] > MAX_SUB_AUTHORITIES)
        return 0;
    out->count = p[1];
    out->authority = 0;
    for (int i = 0; i < 6; i++)
        out->authority = out->authority << 8 | p[2 + i];
    for (int i = 0; i < out->count; i++)
        out->sub[i] = get32(p + 8 + 4 * i);
    return 1;
}

static void put_sid_text(buffer *b, const sid *s, int use_alias)
{
    char text[4 + 21 + MAX_SUB_AUTHORITIES * 11 + 1];
    int n = sprintf(text, "S-1-%llu", (unsigned long long)s->authority);
    for (int i = 0; i < s->count; i++)
        n += sprintf(text + n, "-%lu", (unsigned long)s->sub[i]);
    for (size_t i = 0; use_alias && i < COUNT(sid_aliases); i++) {
        if (!strcmp(text, sid_aliases[i].text)) {
            put_text(b, sid_aliases[i].alias);
            return;
        }
    }
    put_text(b, text);
}

int ConvertStringSidToSid(const uint16_t *text, void **out)
{
    char *s = narrow(text);
    const char *p = s;
    sid parsed;
    buffer b = { 0 };
    int ok = s && parse_sid(&p, &parsed) && *p == 0;
    free(s);
    if (!ok)
        return fail();
    put_sid(&b, &parsed);
    if (b.bad)
        return fail();
    *out = b.p;
    return 1;
}

int ConvertSidToStringSid(const unsigned char *binary, uint16_t **out)
{
    sid s;
    buffer text = { 0 };
    if (!binary || !read_sid(binary, &s))
        return fail();
    put_sid_text(&text, &s, 0);
    return widen(&text, out, NULL);
}

int GetLengthSid(const unsigned char *binary)
{
    return 8 + 4 * binary[1];
}

void *LocalFree(void *memory)
{
    free(memory);
    return NULL;
}

/* Reads (type;flags;rights;;;sid) at *s and appends the ACE. */
static int parse_ace(const char **s, buffer *b)
{
    const char *p = *s + 1;
    int type = -1;
    unsigned flags = 0;
    uint32_t mask = 0;
    sid trustee;
    for (size_t i = 0; i < COUNT(ace_types); i++) {
        size_t len = strlen(ace_types[i]);
        if (!strncmp(p, ace_types[i], len) && p[len] == ';') {
            type = (int)i;
            p += len + 1;
            break;
        }
    }
    if (type < 0)
        return 0;
    while (*p != ';') {
        size_t i = 0;
        while (i < COUNT(ace_flags) && strncmp(p, ace_flags[i].name, 2))
            i++;
        if (i == COUNT(ace_flags))
            return 0;
        flags |= ace_flags[i].flag;
        p += 2;
    }
    p++;
    if (p[0] == '0' && (p[1] == 'x' || p[1] == 'X')) {
        char *end;
        unsigned long long v = strtoull(p + 2, &end, 16);
        if (!isxdigit((unsigned char)p[2]) || v > 0xFFFFFFFFULL)
            return 0;
        mask = (uint32_t)v;
        p = end;
    } else {
        size_t i = 0;
        while (i < COUNT(rights_aliases) && strncmp(p, rights_aliases[i].alias, 2))
            i++;
        if (i == COUNT(rights_aliases))
            return 0;
        mask = rights_aliases[i].mask;
        p += 2;
    }
    if (strncmp(p, ";;;", 3))
        return 0;
    p += 3;
    if (!parse_sid(&p, &trustee) || *p != ')')
        return 0;
    put8(b, type);
    put8(b, flags);
    put16(b, 8 + 8 + 4 * trustee.count);
    put32(b, mask);
    put_sid(b, &trustee);
    *s = p + 1;
    return 1;
}

/* Reads the flags and ACEs of a DACL or SACL at *s and appends the ACL. */
static int parse_acl(const char **s, buffer *b, unsigned *control, int is_sacl)
{
    const char *p = *s;
    size_t start = b->n, i = 0;
    unsigned count = 0;
    while (i < COUNT(acl_flags)) {
        size_t len = strlen(acl_flags[i].name);
        if (!strncmp(p, acl_flags[i].name, len)) {
            *control |= is_sacl ? acl_flags[i].sacl : acl_flags[i].dacl;
            p += len;
            i = 0;
        } else {
            i++;
        }
    }
    put8(b, 2);
    put8(b, 0);
    put16(b, 0);
    put16(b, 0);
    put16(b, 0);
    for (; *p == '('; count++) {
        if (!parse_ace(&p, b))
            return 0;
    }
    set16(b, start + 2, (unsigned)(b->n - start));
    set16(b, start + 4, count);
    *control |= is_sacl ? SE_SACL_PRESENT : SE_DACL_PRESENT;
    *s = p;
    return 1;
}

int ConvertStringSecurityDescriptorToSecurityDescriptor(const uint16_t *text, int revision, void **out, int *size)
{
    char *s = narrow(text);
    const char *p = s;
    buffer b = { 0 };
    unsigned control = SE_SELF_RELATIVE, seen = 0;
    int ok = s && revision == 1;
    for (int i = 0; i < 5; i++)
        put32(&b, 0);
    while (ok && *p) {
        const char *part = strchr(parts, *p);
        int i = part ? (int)(part - parts) : 0;
        size_t at = b.n;
        sid owner;
        if (!part || p[1] != ':' || seen & 1u << i) {
            ok = 0;
            break;
        }
        seen |= 1u << i;
        p += 2;
        if (i >= 2)
            ok = parse_acl(&p, &b, &control, *part == 'S');
        else if ((ok = parse_sid(&p, &owner)))
            put_sid(&b, &owner);
        set32(&b, part_offsets[i], (uint32_t)at);
    }
    free(s);
    if (!ok || b.bad) {
        free(b.p);
        return fail();
    }
    b.p[0] = 1;
    set16(&b, 2, control);
    *out = b.p;
    *size = (int)b.n;
    return 1;
}

static int put_acl_text(buffer *t, const unsigned char *acl)
{
    const unsigned char *ace = acl + 8;
    for (unsigned n = get16(acl + 4); n > 0; n--, ace += get16(ace + 2)) {
        uint32_t mask = get32(ace + 4);
        size_t i = 0;
        char hex[11];
        sid trustee;
        if (ace[0] >= COUNT(ace_types) || ace[1] & ~0xDFu || !read_sid(ace + 8, &trustee))
            return 0;
        put_text(t, "(");
        put_text(t, ace_types[ace[0]]);
        put_text(t, ";");
        for (i = 0; i < COUNT(ace_flags); i++) {
            if (ace[1] & ace_flags[i].flag)
                put_text(t, ace_flags[i].name);
        }
        put_text(t, ";");
        for (i = 0; i < COUNT(rights_aliases) && rights_aliases[i].mask != mask; i++)
            ;
        if (i < COUNT(rights_aliases)) {
            put_text(t, rights_aliases[i].alias);
        } else {
            sprintf(hex, "0x%lx", (unsigned long)mask);
            put_text(t, hex);
        }
        put_text(t, ";;;");
        put_sid_text(t, &trustee, 1);
        put_text(t, ")");
    }
    return 1;
}

int ConvertSecurityDescriptorToStringSecurityDescriptor(const unsigned char *sd, int revision, unsigned info, uint16_t **out, int *len)
{
    buffer t = { 0 };
    unsigned control;
    int ok = 1;
    if (!sd || revision != 1 || sd[0] != 1)
        return fail();
    control = get16(sd + 2);
    for (int i = 0; i < 4; i++) {
        uint32_t offset = get32(sd + part_offsets[i]);
        unsigned present = i < 2 ? offset : control & (i == 2 ? SE_DACL_PRESENT : SE_SACL_PRESENT);
        sid owner;
        if (!(info & 1u << i) || !present)
            continue;
        put8(&t, parts[i]);
        put_text(&t, ":");
        if (i < 2) {
            if (!(ok = read_sid(sd + offset, &owner)))
                break;
            put_sid_text(&t, &owner, 1);
            continue;
        }
        for (size_t f = 0; f < COUNT(acl_flags); f++) {
            if (control & (i == 2 ? acl_flags[f].dacl : acl_flags[f].sacl))
                put_text(&t, acl_flags[f].name);
        }
        if (offset && !(ok = put_acl_text(&t, sd + offset)))
            break;
    }
    if (!ok) {
        free(t.p);
        return fail();
    }
    return widen(&t, out, len);
}
