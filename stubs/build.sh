#!/usr/bin/env bash
# Builds the C stand-ins for the Windows DLLs (stubs/win32/*.c -> lib<name>.so) into each folder given.
set -e
cd "$(dirname "$0")"
for dir in "$@"; do
  for src in win32/*.c; do
    [ -e "$src" ] || continue
    gcc -shared -fPIC -O2 -o "../$dir/lib$(basename "$src" .c).so" "$src" -lX11 -lXinerama -lpthread
  done
done
