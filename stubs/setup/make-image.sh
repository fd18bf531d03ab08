#!/usr/bin/env bash
# Makes the update images the stand-in array serves, in the folder given: the setup stand-in
# (bin/setup/setup.exe) signed with osslsigncode by a test code-signing certificate, whose PFX
# (TdpaService.pfx, with the password the updater opens it with) the product folder holds, and
# upgrade.iss; also Other.pfx, a second signer. Writes state.json (stubs/array/state.json with the
# images) for the array. Keys are made at run time.
set -eu
out=$1
root=$(cd "$(dirname "$0")/../.." && pwd)
mkdir -p "$out"
cd "$out"
for signer in TdpaService Other; do
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=Mivenor $signer test signer" \
    -addext extendedKeyUsage=codeSigning -keyout $signer.key -out $signer.crt 2>/dev/null
  # 3DES and SHA-1, the PKCS#12 form Mono reads.
  openssl pkcs12 -export -inkey $signer.key -in $signer.crt -passout 'pass:<pfx-password>' \
    -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -out $signer.pfx
done
for arch in x64 x86; do
  mkdir -p images/$arch
  rm -f images/$arch/MivenorDataProtectionSetup$arch.exe
  osslsigncode sign -certs TdpaService.crt -key TdpaService.key -in "$root/bin/setup/setup.exe" \
    -out images/$arch/MivenorDataProtectionSetup$arch.exe >/dev/null
  printf '[InstallShield Silent]\r\nVersion=v7.00\r\nFile=Response File\r\n' > images/$arch/upgrade.iss
done
python3 - "$root/stubs/array/state.json" <<'PY'
import json, sys
state = json.load(open(sys.argv[1]))
state['images'] = [
    {'architecture': 'x64', 'version': '7.11.0.0', 'apiVersion': 'v2', 'path': '/updates/x64/MivenorDataProtectionSetupx64.exe', 'folder': 'images/x64'},
    {'architecture': 'x86', 'version': '7.9.0.0', 'apiVersion': 'v2', 'path': '/updates/x86/MivenorDataProtectionSetupx86.exe', 'folder': 'images/x86'},
]
json.dump(state, open('state.json', 'w'), indent=2)
PY
