#!/usr/bin/env bash
# Stand-in update server: zips the stand-in installer setup.cs, serves this folder.
set -e
cd "$(dirname "$0")"
mkdir -p build
mcs -r:System.Windows.Forms -out:build/setup.exe setup.cs
python3 -m zipfile -c "cynoTorInstall_S_v$(cat verS/verS.txt).zip" build/setup.exe
exec python3 -m http.server "${1:-8000}" --bind 127.0.0.1
