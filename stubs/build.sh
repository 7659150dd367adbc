#!/bin/sh
# Builds the stand-ins into stubs/lib/lib<Name>.so, the names Mono looks for on LD_LIBRARY_PATH
# for [DllImport("<Name>.dll")].
set -e
cd "$(dirname "$0")"
mkdir -p lib
for src in *.c; do
    name=${src%.c}
    libs=-lpthread
    [ "$name" = user32 ] && libs="$libs -lX11"
    gcc -shared -fPIC -O2 -Wall -o "lib/lib$name.so" "$src" $libs
done
