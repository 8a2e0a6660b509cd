#!/usr/bin/env python3
"""Writes the data tables of the asset bundle "db" (assets/bundles/db/) from the readable sources
in this folder, then the patcher's list of bundle files, assets/bundles/bundles.txt.

  <asset>.tsv              -> db/<asset>.bytes, a binary table as GameData.LoadBytes reads it: the
                              strings row count + 1, column count, the column names, then every
                              cell row by row (the header row of the TSV holds the column names)
  language.tsv             -> db/language-<kr|en|jp|tw>.bytes as DBReaderString reads it: the
                              string count, then key and value of each row (columns key, jp, en,
                              kr, tw)
  dialogue_lang.tsv        -> db/dialogue_lang_<code>.bytes, binary tables of columns status, id,
  stage_dialogue_lang.tsv     textID (db/stage_dialogue_lang_<code>.bytes), textID from the column
                              of that language
  badWord.txt,             -> db/ unchanged apart from the line ends: one word a line
  badRecommandWord.txt

Every string is written as .NET BinaryReader.ReadString reads it: the UTF-8 byte length as a
7-bit encoded integer, then the bytes. An empty kr or tw cell falls back to the en text.

bundles.txt lists every file under assets/bundles/<bundle>/ as "<bundle>/<path> <version>". A file
that this script writes with a content different from before gets its version raised by one; a
file put there by hand keeps the version already listed (1 when new), so raise it by hand.

Run from anywhere: python3 assets/tables/make_tables.py
"""
import os
import sys

HERE = os.path.dirname(os.path.abspath(__file__))
BUNDLES = os.path.normpath(os.path.join(HERE, '..', 'bundles'))
DB = os.path.join(BUNDLES, 'db')
LIST_FILE = os.path.join(BUNDLES, 'bundles.txt')

LANGS = ('kr', 'en', 'jp', 'tw')
LANG_FILE = {'language': 'language-{0}', 'dialogue_lang': 'dialogue_lang_{0}',
             'stage_dialogue_lang': 'stage_dialogue_lang_{0}'}
TEXT_FILES = ('badWord.txt', 'badRecommandWord.txt')


def fail(msg):
    sys.exit('make_tables: ' + msg)


def read_tsv(path):
    """The header and the rows of a TSV file; blank lines are skipped."""
    with open(path, encoding='utf-8-sig') as f:
        lines = f.read().split('\n')
    header, rows = None, []
    for n, line in enumerate(lines, 1):
        line = line.rstrip('\r')
        if not line.strip():
            continue
        cells = line.split('\t')
        if header is None:
            if len(set(cells)) != len(cells):
                fail('%s: a column name repeats' % path)
            header = cells
        elif len(cells) != len(header):
            fail('%s:%d: %d cells for %d columns' % (path, n, len(cells), len(header)))
        else:
            rows.append(cells)
    if header is None:
        fail('%s: no header row' % path)
    return header, rows


def pack_string(s):
    data = s.encode('utf-8')
    n = len(data)
    out = bytearray()
    while n >= 0x80:
        out.append((n & 0x7F) | 0x80)
        n >>= 7
    out.append(n)
    return bytes(out) + data


def pack(strings):
    return b''.join(pack_string(s) for s in strings)


def binary_table(header, rows):
    strings = [str(len(rows) + 1), str(len(header))] + header
    for row in rows:
        strings.extend(row)
    return pack(strings)


def lang_text(header, row, lang, path):
    for col in (lang, 'en'):
        if col not in header:
            fail('%s: no column %s' % (path, col))
        value = row[header.index(col)]
        if value:
            return value
    return ''


def build():
    """Every file of the db bundle: name -> bytes."""
    out = {}
    for name in sorted(os.listdir(HERE)):
        path = os.path.join(HERE, name)
        stem, ext = os.path.splitext(name)
        if ext == '.tsv':
            header, rows = read_tsv(path)
            if stem == 'language':
                for lang in LANGS:
                    pairs = [str(len(rows))]
                    for row in rows:
                        pairs += [row[header.index('key')], lang_text(header, row, lang, path)]
                    out[LANG_FILE[stem].format(lang) + '.bytes'] = pack(pairs)
            elif stem in LANG_FILE:
                for lang in LANGS:
                    table = [[row[header.index('status')], row[header.index('id')], lang_text(header, row, lang, path)]
                             for row in rows]
                    out[LANG_FILE[stem].format(lang) + '.bytes'] = binary_table(['status', 'id', 'textID'], table)
            else:
                out[stem + '.bytes'] = binary_table(header, rows)
        elif name in TEXT_FILES:
            with open(path, encoding='utf-8-sig') as f:
                words = [w.strip() for w in f.read().split('\n') if w.strip()]
            # No line end after the last word: the readers split on '\n' and keep empty entries.
            out[name] = '\n'.join(words).encode('utf-8')
    return out


def read_versions():
    versions = {}
    if os.path.exists(LIST_FILE):
        with open(LIST_FILE, encoding='utf-8') as f:
            for line in f:
                cols = line.split()
                if len(cols) >= 2 and not cols[0].startswith('#'):
                    versions[cols[0]] = cols[1]
    return versions


def main():
    files = build()
    versions = read_versions()
    os.makedirs(DB, exist_ok=True)

    changed = set()
    for name, data in files.items():
        path = os.path.join(DB, name)
        old = None
        if os.path.exists(path):
            with open(path, 'rb') as f:
                old = f.read()
        if old != data:
            with open(path, 'wb') as f:
                f.write(data)
            changed.add('db/' + name)
    for name in os.listdir(DB):
        if name not in files:
            os.remove(os.path.join(DB, name))

    lines = []
    for bundle in sorted(os.listdir(BUNDLES)):
        folder = os.path.join(BUNDLES, bundle)
        if not os.path.isdir(folder):
            continue
        for root, _, names in os.walk(folder):
            for name in names:
                rel = os.path.relpath(os.path.join(root, name), BUNDLES).replace(os.sep, '/')
                version = versions.get(rel)
                if version is None:
                    version = '1'
                elif rel in changed:
                    version = str(int(version) + 1) if version.isdigit() else '1'
                lines.append('%s %s' % (rel, version))
    lines.sort()
    with open(LIST_FILE, 'w', encoding='utf-8', newline='\n') as f:
        f.write('# bundle files the patcher fetches: path version (written by assets/tables/make_tables.py)\n')
        f.write('\n'.join(lines) + '\n')

    print('make_tables: %d files in %s, %d changed; %d entries in %s' % (
        len(files), os.path.relpath(DB), len(changed), len(lines), os.path.relpath(LIST_FILE)))


if __name__ == '__main__':
    main()
