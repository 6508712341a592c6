#!/bin/bash
# Test peer (not part of the program): Debian's dovecot as a POP3 server on 127.0.0.1:PORT
# (default 11110) with one passwd-file user, popuser / poppass. Does nothing if it already runs.
port=${1:-11110}
dir=/tmp/vr-pop3-$port
[ "$(cat /proc/"$(cat "$dir/run/master.pid" 2>/dev/null)"/comm 2>/dev/null)" = dovecot ] && exit 0
rm -f "$dir/run/master.pid"
mkdir -p "$dir/run" "$dir/mail"
chown dovecot:dovecot "$dir/mail"
echo 'popuser:{PLAIN}poppass' > "$dir/users"
cat > "$dir/dovecot.conf" <<CONF
protocols = pop3
listen = 127.0.0.1
base_dir = $dir/run
log_path = $dir/dovecot.log
ssl = no
first_valid_uid = 1
disable_plaintext_auth = no
auth_mechanisms = plain
mail_location = maildir:$dir/mail/%u
passdb {
  driver = passwd-file
  args = $dir/users
}
userdb {
  driver = static
  args = uid=dovecot gid=dovecot home=$dir/mail/%u
}
service pop3-login {
  inet_listener pop3 {
    address = 127.0.0.1
    port = $port
  }
}
service anvil {
  chroot =
}
service pop3-login {
  chroot =
}
CONF
dovecot -c "$dir/dovecot.conf"
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && exit 0; sleep 0.1; done
exit 1
