#!/usr/bin/env bash
# Makes a test CA and the stand-in arrays' server certificate (for 127.0.0.1 and 127.0.0.2, two
# arrays on one machine, localhost and array1.example, the name the array reports) in the folder
# given, once, and has the machine and Mono trust the CA (as root). Nothing of it is committed.
set -eu
dir=$1
mkdir -p "$dir"
cd "$dir"
ext='subjectAltName=DNS:127.0.0.1,DNS:127.0.0.2,DNS:localhost,DNS:array1.example\nbasicConstraints=CA:FALSE\n'
if [ ! -f server.pfx ] || [ "$(printf "$ext")" != "$(cat server.ext)" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=Mivenor test CA" -keyout ca.key -out ca.crt 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout server.key -out server.csr 2>/dev/null
  printf "$ext" > server.ext
  openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 30 -extfile server.ext -out server.crt 2>/dev/null
  openssl pkcs12 -export -inkey server.key -in server.crt -passout pass: -out server.pfx
fi
if ! cmp -s ca.crt /usr/local/share/ca-certificates/mivenor-test-ca.crt; then
  cp ca.crt /usr/local/share/ca-certificates/mivenor-test-ca.crt
  update-ca-certificates >/dev/null 2>&1
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null
fi
