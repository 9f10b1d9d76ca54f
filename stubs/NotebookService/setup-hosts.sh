#!/bin/bash
# Part of the small stand-in for the notebook web service that FolderMonitor talks to, which cannot
# be had here. The program's code names fixed https host names; they stay as written, and this
# script points them at this machine and makes them trusted: 127.0.0.1 entries in /etc/hosts, a
# self-signed CA and a server certificate for those names (openssl), the CA in the system store
# (update-ca-certificates) and in Mono's (cert-sync), and $CERT_DIR/server.pfx for the service.
# Run as root. It is idempotent: what is already in place is left as it is.
set -euo pipefail
CERT_DIR="${CERT_DIR:-/var/tmp/notebook-service-stand-in/certs}"
PFX_PASSWORD=notebook-stand-in
HOSTS=(records-portal.example mynotebook.notebook-service.example api.notebook-service.example mynotebook.notebook-service-gov.example)
[ "$(id -u)" = 0 ] || { echo "setup-hosts.sh: run it as root" >&2; exit 1; }

# 1. hosts entries
for h in "${HOSTS[@]}"; do
  if ! awk -v h="$h" '$1 == "127.0.0.1" { for (i = 2; i <= NF; i++) if ($i == h) found = 1 } END { exit !found }' /etc/hosts; then
    echo "127.0.0.1 $h" >> /etc/hosts
  fi
done

# 2. a CA and a server certificate for the names (made again when the names change or it expires)
mkdir -p "$CERT_DIR"
cd "$CERT_DIR"
if [ ! -s ca.crt ] || [ ! -s ca.key ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -days 3650 \
    -subj "/CN=Notebook service stand-in CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
  rm -f server.crt
fi
SAN="$(printf 'DNS:%s,' "${HOSTS[@]}")DNS:localhost,IP:127.0.0.1"
if [ ! -s server.pfx ] || [ ! -s server.crt ] || [ "$(cat server.san 2>/dev/null)" != "$SAN" ] \
   || ! openssl x509 -in server.crt -noout -checkend 86400 >/dev/null; then
  openssl req -new -newkey rsa:2048 -nodes -keyout server.key -out server.csr -subj "/CN=${HOSTS[0]}" 2>/dev/null
  printf '%s\n' "subjectAltName=$SAN" "basicConstraints=CA:FALSE" \
    "keyUsage=critical,digitalSignature,keyEncipherment" "extendedKeyUsage=serverAuth" \
    "subjectKeyIdentifier=hash" "authorityKeyIdentifier=keyid,issuer" > server.ext
  openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 800 \
    -extfile server.ext -out server.crt 2>/dev/null
  openssl pkcs12 -export -out server.pfx -inkey server.key -in server.crt -certfile ca.crt \
    -passout "pass:$PFX_PASSWORD"
  echo "$SAN" > server.san
fi

# 3. trust the CA: the system store, then Mono's
DEST=/usr/local/share/ca-certificates/notebook-service-stand-in.crt
if ! cmp -s ca.crt "$DEST"; then
  cp ca.crt "$DEST"
  update-ca-certificates >/dev/null 2>&1
  rm -f mono-synced.crt
fi
if command -v cert-sync >/dev/null; then
  if ! cmp -s ca.crt mono-synced.crt; then
    cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
    cp ca.crt mono-synced.crt
  fi
else
  echo "setup-hosts.sh: cert-sync not found (Debian package ca-certificates-mono): Mono will not trust $DEST" >&2
fi
echo "setup-hosts.sh: ${HOSTS[*]} -> 127.0.0.1; certificate $CERT_DIR/server.pfx (password $PFX_PASSWORD)"
